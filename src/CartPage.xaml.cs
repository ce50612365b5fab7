/*
 * Shows the customer's cart and its price summary, then sends the customer on to an address page,
 * a billing page, or an order placed directly from here. The constructor copies the customer name,
 * API key, customer id and provider id out of Application.Current.Properties. Every cart service
 * call passes the first two of these, plus the customer id inside a query-string fragment. Each
 * time the page appears, the grouped cart lines are fetched again and bound to footerListview.
 * GetFooterValues turns those same groups into shipping, discounts, tax, a total and several flags
 * held in fields. CheckoutButton_Clicked reads those fields, so they only match the cart after the
 * footer figures have been recomputed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Unity;
using Unity.Resolution;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views
{
    public partial class CartPage : ContentPage
    {
        #region Declarations
        /// <summary>
        /// Cart service supplied by the caller; loading, deleting, the credit and shipping look-ups
        /// and the order call all go through it.
        /// </summary>
        readonly ICartBusiness _cartBusiness;
        /// <summary>
        /// Read once in the constructor, so a later change to the application properties is not
        /// seen by this page.
        /// </summary>
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        /// <summary>
        /// Groups of cart lines as last fetched. Each group enumerates CartModel lines and has its
        /// own Count and GroupTotal, which is why Sum, SelectMany and Where work on it. It starts
        /// as an empty list so the footer code has a list before the first load.
        /// </summary>
        List<CartGroupModel> _cartGroupModelList = new List<CartGroupModel>();
        /// <summary>
        /// Service slots of the last group that held a service; null until such a group is seen,
        /// and passed to checkout as it stands.
        /// </summary>
        List<AppointmentSlots> _appointmentSlotsForCalenderEvent;
        /// <summary>
        /// Read for the deal-site discount and passed into both checkout models; null means no such
        /// discount applies.
        /// </summary>
        CouponCodes couponCodes;
        PromoCodeCouponModel promoCodeCouponModel;
        /// <summary>
        /// Number of cart lines across all groups; zero sends checkout to the empty-cart alert
        /// instead of onward.
        /// </summary>
        int _cartCount;
        /// <summary>
        /// Set by the footer pass and read by checkout to choose the next page; _userTapped blocks
        /// a second checkout while one is running.
        /// </summary>
        bool _userTapped, _isGroupOnService, _isCartHasProducts, _isPickUpfromStore, _showShippingAddress, _nobillingPage, couponApplied;
        /// <summary>
        /// _totalCartAmount is the figure shown and charged, after discounts and gift card, never
        /// below zero.
        /// </summary>
        double _totalCartAmount, _totalCouponAmount, _totalDiscountAmount, _totalCartTax;
        /// <summary>
        /// StoreAmountval is the credit available to show. storeCreditAppliedAmt joins the discount
        /// figure, and giftCardAmount comes off the total last.
        /// </summary>
        double StoreAmountval, storeCreditAppliedAmt, giftCardAmount, referralCodeAmount;
        /// <summary>
        /// advanceBookingFee is summed from the lines on each load, and registrationFee is added to
        /// subtotal and total as it stands. The product-wise pair come from
        /// calculateProductWiseDisc, and the package and membership sums restart on each footer
        /// pass.
        /// </summary>
        double advanceBookingFee, registrationFee, productwiseDisc, productwiseTaxAmt, packageTotalDiscout, membershipTotalDiscout;
        /// <summary>
        /// Shipping price and tax feed the total and restart at zero on each footer pass; the
        /// expedite fee is only stored.
        /// </summary>
        double cartshippingPrice, cartshippingTax, cartExpediteFee;
        #endregion

        /// <summary>
        /// The four properties are read with the dictionary indexer before InitializeComponent, so
        /// a missing key throws KeyNotFoundException, a null value throws on ToString, and the page
        /// is not built.
        /// </summary>
        public CartPage(ICartBusiness cartBusiness, ICheckoutBusiness checkoutBusiness = null)
        {
            _cartBusiness = cartBusiness;
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including a return from a pushed page, so edits made
            // elsewhere show up. It is async void and not awaited, so the list fills in after
            // OnAppearing returns.
            GetCartPageValues();
        }

        /// <summary>
        /// Loads the cart lines in their groups, then the footer through RefreshFooterValues.
        /// </summary>
        private async void GetCartPageValues()
        {
            try
            {
                // The customer id is passed as a query-string fragment beginning with "&".
                _cartGroupModelList = (await _cartBusiness.GetCartItems(_username, _apiKey, "&customerId=" + _customerId)).ToList();
                // Group counts are summed: groups of 3 and 2 lines give a _cartCount of 5.
                _cartCount = _cartGroupModelList.Sum(c => c.Count);
                // Flattens every group and adds AdvanceBookingFee only for lines flagged
                // AdvanceBooking. With fees of 10 and 15 and only the first line flagged, the
                // result is 10.
                advanceBookingFee = _cartGroupModelList.SelectMany(c => c).Where(c => c.AdvanceBooking).Sum(c => c.AdvanceBookingFee);
                // The source is bound after the count and fee are set, so the list and the fields
                // describe the same fetch.
                footerListview.ItemsSource = _cartGroupModelList;
                RefreshFooterValues();
            }
            catch (Exception ex)
            {
                // A failed fetch throws before the assignment, so the previous list, count and fee
                // stay in place and nothing is shown to the user.
                _ = ex.Message;
            }
        }

        /// <summary>
        /// Deletes one line by its cart id. Only when the service answers true is the whole cart
        /// reloaded, so counts and totals are rebuilt from the fresh data.
        /// </summary>
        private async void DeleteCartItem(int cartId)
        {
            try
            {
                if (await _cartBusiness.DeleteCartItem(_username, _apiKey, "&customerId=" + _customerId + "&cartId=" + cartId))
                {
                    GetCartPageValues();
                }
            }
            catch (Exception ex)
            {
                // A false answer or an exception leaves the page showing the cart as it was.
                _ = ex.Message;
            }
        }

        /// <summary>
        /// Opens the code popup; type 1 promotion, 2 deal-site, 3 gift card, 4 referral. CallbackMethod
        /// runs when it closes.
        /// </summary>
        private async void ShowPromotionalPopup(int type)
        {
            var popup = new PopUp.PramotionalPopup(type);
            popup.CallbackEvent += (s, isPopupdone) => CallbackMethod(s, isPopupdone);
            // Awaits only the push of the popup, not its closing; the outcome arrives later
            // through CallbackEvent.
            await PopupNavigation.Instance.PushAsync(popup);
        }

        /// <summary>
        /// The product-wise discount is the applied referral code, as CallbackMethod sets it, or
        /// else the promotion applied, or else the deal-site code (type "2") the order carries;
        /// the tax is the shipping tax.
        /// </summary>
        private void calculateProductWiseDisc()
        {
            productwiseDisc = couponCodes != null && couponCodes.type == "2" ? Convert.ToDouble(couponCodes.discountamt) : 0.0;
            productwiseDisc = promoCodeCouponModel != null && promoCodeCouponModel.Amount > 0 ? promoCodeCouponModel.Amount : productwiseDisc;
            productwiseDisc = referralCodeAmount > 0 ? referralCodeAmount : productwiseDisc;
            // Tax here is the shipping tax alone, so it is zero whenever nothing is shipped.
            productwiseTaxAmt = cartshippingTax;
        }

        /// <summary>
        /// Handles the order-success popup. Only a done result navigates on: provider id "2669"
        /// goes to the appointment list, and any other provider goes to the feature list.
        /// </summary>
        private async void CallbackPaymentMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone)
            {
                if (_providerId == "2669")
                {
                    await Navigation.PushAsync(new Appointment.AppointmentListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>()));
                }
                else
                {
                    await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false));
                }
            }
        }

        private void GroupImage_Tapped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Recomputes every footer figure and checkout flag from _cartGroupModelList, so that list
        /// must already hold the current cart. The total is built as group totals plus fees, tax
        /// and shipping, then the combined discount comes off, then the gift card, and each
        /// subtraction stops at zero.
        /// </summary>
        private async void GetFooterValues()
        {
            try
            {
                // These sums are built with additions below, so they are reset first; without the
                // reset, a second pass would double them.
                packageTotalDiscout = 0.00;
                membershipTotalDiscout = 0.00;
                // One fragment serves both the credit look-up and every shipping look-up.
                string apiSearchUrl = "&customerId=" + _customerId.ToString();
                StoreAmountval = await _cartBusiness.GetInstoreCreditAmount(_username, _apiKey, apiSearchUrl);
                // A credit of zero or less hides the whole credit row and clears its text.
                if (StoreAmountval > 0.0)
                {
                    instoreamount.Text = string.Format("Available in-store credit in your account  {0:C2}", StoreAmountval);
                    instoreamountBtn.IsVisible = true;
                }
                else
                {
                    slInstoreCredit.IsVisible = false;
                    instoreamount.Text = "";
                }
                // Shipping is fetched for every group that has a product not marked for store
                // pickup, so a later group overwrites cartshippingPrice. A group whose products
                // are all picked up shows zero for that group's label. Shipping and its tax start
                // at zero, so a cart left with no shipped product has none.
                cartshippingPrice = 0.00;
                cartshippingTax = 0.00;
                foreach (var cart in _cartGroupModelList)
                {
                    // ItemType is lowered for a case-insensitive match; a null ItemType throws,
                    // and the pass ends in the catch below.
                    if (cart.Where(c => c.ItemType.ToLower() == "product").Any())
                    {
                        // All() runs over the product lines only, so services in the same group do
                        // not affect whether the group counts as picked up.
                        if (cart.Where(c => c.ItemType.ToLower() == "product").All(c => c.IsPickUpfromStore == true))
                        {
                            shippingPrice.Text = string.Format(" {0:C2}", 0.00);
                        }
                        else
                        {
                            // The request carries only the customer fragment, with no group
                            // detail, and its price, tax and expedite fee replace whatever an
                            // earlier group stored.
                            ShippingPriceModel shippingPriceModel = await _cartBusiness.GetShippingPrice(_username, _apiKey, apiSearchUrl);
                            cartshippingPrice = shippingPriceModel.ShippingPrice;
                            cartshippingTax = shippingPriceModel.ShippingTax;
                            cartExpediteFee = shippingPriceModel.ExpediteFee;
                            shippingPrice.Text = string.Format(" {0:C2}", cartshippingPrice);
                        }
                    }
                }
                // Flags restart false so that a product or class line removed since the last pass
                // leaves no stale value behind.
                _isCartHasProducts = false;
                _isPickUpfromStore = false;
                _showShippingAddress = false;
                _nobillingPage = false;
                // Gathers the package and membership amounts inside the loop; the product-wise and
                // store-credit amounts join it after the loop.
                double discountAmountDouble = 0.0;
                foreach (var cart in _cartGroupModelList)
                {
                    if (cart.Where(c => !string.IsNullOrEmpty(c.PackageName)).Any())
                    {
                        // Each line with a package name adds its ProductTotalPrice to both the
                        // package sum and the discount: lines of 20 and 5 add 25 to each.
                        foreach (CartModel cartItem in cart.Where(c => !string.IsNullOrEmpty(c.PackageName)).ToList().Where(c => !string.IsNullOrEmpty(c.PackageName)).ToList())
                        {
                            packageTotalDiscout = packageTotalDiscout + cartItem.ProductTotalPrice;
                            discountAmountDouble = discountAmountDouble + cartItem.ProductTotalPrice;
                        }

                    }
                    if (cart.Where(c => !string.IsNullOrEmpty(c.MembershipName)).Any())
                    {
                        // Membership lines add MemberShipDiscountedPrice in the same way, to both
                        // the membership sum and the discount.
                        foreach (CartModel cartItem in cart.Where(c => !string.IsNullOrEmpty(c.MembershipName)).ToList().Where(c => !string.IsNullOrEmpty(c.MembershipName)).ToList())
                        {
                            membershipTotalDiscout = membershipTotalDiscout + cartItem.MemberShipDiscountedPrice;
                            discountAmountDouble = discountAmountDouble + cartItem.MemberShipDiscountedPrice;
                        }

                    }
                    if (cart.Where(c => c.IsService == true).Any())
                    {
                        // A fresh list is built for each group that has services and replaces the
                        // field, so when two groups hold services only the last group's slots
                        // reach checkout.
                        List<AppointmentSlots> appointmentSlotsForCalenderEvent = new List<AppointmentSlots>();
                        foreach (CartModel cartItem in cart.Where(c => c.IsService == true).ToList().Where(c => c.IsService == true).ToList())
                        {
                            AppointmentSlots appointmentSlots = new AppointmentSlots();
                            appointmentSlots.ItemName = cartItem.ItemName;
                            appointmentSlots.Slot = cartItem.Slot;
                            appointmentSlots.LocationName = cartItem.LocationName;
                            appointmentSlots.ResourceName = cartItem.ResourceName;
                            appointmentSlotsForCalenderEvent.Add(appointmentSlots);
                        }
                        _appointmentSlotsForCalenderEvent = appointmentSlotsForCalenderEvent;
                    }

                    // A Groupon item anywhere in the cart decides this for every group, so a later
                    // group without one does not undo it.
                    if (_cartGroupModelList.SelectMany(c => c).Where(c => c.IsGroupOnService == "1").Any())
                    {
                        // Reads ProviderId straight from the application properties rather than
                        // _providerId; both come from the same key.
                        if (Application.Current.Properties["ProviderId"].ToString() == "2669")
                        {

                            // For provider "2669" only the gift-card button is hidden, and the
                            // promo and referral buttons stay active.
                            giftCardBtn.IsVisible = false;

                        }
                        else
                        {
                            // Otherwise the promo, gift-card and referral buttons are disabled and
                            // greyed, and _isGroupOnService makes checkout ask for a Groupon code
                            // first.
                            promoCodeBtn.IsEnabled = false;
                            giftCardBtn.IsEnabled = false;
                            referalCodeBtn.IsEnabled = false;
                            _isGroupOnService = true;
                            object BackgroundResource;
                            // TryGetValue leaves the object null when the resource key is absent;
                            // unboxing null to Color then throws, and the pass ends in the catch.
                            Application.Current.Resources.TryGetValue("DisabledButtonColor", out BackgroundResource);
                            object TextResource;
                            Application.Current.Resources.TryGetValue("DisabledButtonTextColor", out TextResource);
                            promoCodeBtn.BackgroundColor = (Color)BackgroundResource;
                            promoCodeBtn.TextColor = (Color)TextResource;
                            giftCardBtn.BackgroundColor = (Color)BackgroundResource;
                            giftCardBtn.TextColor = (Color)TextResource;
                            referalCodeBtn.BackgroundColor = (Color)BackgroundResource;
                            referalCodeBtn.TextColor = (Color)TextResource;
                        }

                    }
                    else
                    {
                        if (Application.Current.Properties["ProviderId"].ToString() == "2669")
                        {
                            giftCardBtn.IsVisible = false;
                        }
                        else
                        {
                            // Without a Groupon line the Groupon button is hidden and disabled,
                            // and _isGroupOnService is cleared so checkout does not ask for a
                            // code.
                            groupOnBtn.IsVisible = false;
                            groupOnBtn.IsEnabled = false;
                            _isGroupOnService = false;
                            object BackgroundResource;
                            Application.Current.Resources.TryGetValue("DisabledButtonColor", out BackgroundResource);
                            object TextResource;
                            Application.Current.Resources.TryGetValue("DisabledButtonTextColor", out TextResource);
                            groupOnBtn.BackgroundColor = (Color)BackgroundResource;
                            groupOnBtn.TextColor = (Color)TextResource;
                        }
                    }

                    // These flags are set from the products of the whole cart, so a later group
                    // that contains a shippable product does not undo an earlier group's pickup
                    // or shipping. The reset above the loop matters because this method runs
                    // again whenever the cart changes.
                    if (cart.Where(c => c.ItemType.ToLower() == "product" && c.IsShippingProductsAvaialble == "1").Any())
                    {
                        _isCartHasProducts = true;
                        // Pickup and shipping are not exclusive. A cart with both pickup and
                        // shipped products sets both _isPickUpfromStore and _showShippingAddress
                        // to true.
                        if (_cartGroupModelList.SelectMany(c => c).Where(c => c.ItemType.ToLower() == "product"
                         && c.IsPickUpfromStore == true).Any())
                        {
                            _isPickUpfromStore = true;
                        }
                        else
                        {
                            _isPickUpfromStore = false;
                        }
                        if (_cartGroupModelList.SelectMany(c => c).Where(c => c.ItemType.ToLower() == "product"
                         && c.IsPickUpfromStore == false).Any())
                        {
                            _showShippingAddress = true;
                        }
                        else
                        {
                            _showShippingAddress = false;
                        }

                    }

                    // A class line with PaymentOption "0" skips billing only when the cart holds
                    // exactly one group; with more groups the billing page is kept.
                    if (cart.Where(c => c.ItemType.ToLower() == "class").Any())
                    {
                        if (_cartGroupModelList.Count() == 1)
                        {
                            if (cart.Where(c => c.ItemType.ToLower() == "class" && c.PaymentOption == "0").Any())
                            {
                                _nobillingPage = true;
                            }
                        }
                    }

                    // The pay-later frame shows only when this group has a pay-later line and some
                    // line priced above zero. Each group overwrites the setting, so the last group
                    // decides.
                    if (cart.Where(c => c.PayLaterOption == true).Any())
                    {
                        if (cart.Where(c => c.Price > 0).Any())
                        {
                            frmPayLater.IsVisible = true;
                        }
                        else
                        {
                            frmPayLater.IsVisible = false;
                        }
                    }
                    else
                    {
                        frmPayLater.IsVisible = false;
                    }
                }
                // Runs after the loop so that the tax and discount use the shipping found above.
                calculateProductWiseDisc();
                taxPrice.Text = string.Format(" {0:C2}", productwiseTaxAmt);
                _totalCartTax = productwiseTaxAmt;
                // Subtotal leaves out tax, shipping and discounts: group totals of 40 and 60 with
                // a booking fee of 10 and no registration fee show 110.
                subtotalCartPrice.Text = string.Format(" {0:C2}", _cartGroupModelList.Select(c => c.GroupTotal).Sum() + advanceBookingFee + registrationFee);
                if (subtotalCartPrice.Text != null)
                {
                    SubtotalCartPrice.IsVisible = true;
                    subtotalCartPrice.IsVisible = true;
                }
                // The card-charge and outstanding-balance rows always show zero from this method.
                ccChargePrice.Text = string.Format(" {0:C2}", 0.00);
                if (ccChargePrice.Text != null)
                {
                    CcChargePrice.IsVisible = true;
                }
                outstandingBalance.Text = string.Format(" {0:C2}", 0.00);
                if (outstandingBalance.Text != null)
                {
                    OutstandingBalance.IsVisible = true;
                }

                // Total = sum of group totals + advance booking fee + registration fee + tax +
                // shipping. Discounts are not subtracted here; they are subtracted later through
                // discountAmountDouble.
                _totalCartAmount = _cartGroupModelList.Select(c => c.GroupTotal).Sum() + advanceBookingFee + registrationFee + _totalCartTax + cartshippingPrice;
                // Package, membership, product-wise and store-credit amounts are all folded into
                // one discount figure, which the discount check below subtracts once.
                discountAmountDouble = discountAmountDouble + productwiseDisc + storeCreditAppliedAmt;
                discountAmount.Text = string.Format("Discount:   {0:C2}", discountAmountDouble);
                // Replaces the per-group shipping labels set in the first loop with the final
                // stored shipping price.
                shippingPrice.Text = string.Format(" {0:C2}", cartshippingPrice);
                if (shippingPrice.Text != null)
                {
                    shippingPrice.IsVisible = true;
                    ShippingPrice.IsVisible = true;
                }
                taxPrice.Text = string.Format(" {0:C2}", productwiseTaxAmt);
                if (taxPrice.Text != null)
                {
                    TaxPrice.IsVisible = true;
                }
                // The discount row is made visible only when the discount is positive; otherwise
                // it keeps its earlier visibility.
                if (discountAmountDouble > 0.00)
                {
                    _totalDiscountAmount = discountAmountDouble;
                    // A subtotal of 110 with no tax and shipping of 8 gives 118. A discount of 25
                    // leaves 93, and a discount of 130 gives 0 rather than a negative total.
                    _totalCartAmount = _totalCartAmount >= discountAmountDouble ? _totalCartAmount - discountAmountDouble : 0.00;
                    discountAmount.Text = string.Format("Discount:   {0:C2}", _totalDiscountAmount);
                    discountAmount.IsVisible = true;
                }
                // An applied gift card comes off last, clamped at zero, as in CallbackMethod.
                _totalCartAmount = giftCardAmount > _totalCartAmount ? 0.00 : _totalCartAmount - giftCardAmount;
                totalCartPrice.Text = string.Format(" {0:C2}", _totalCartAmount);
                if (totalCartPrice.Text != null)
                {
                    TotalCartPrice.IsVisible = true;
                }
                // A zero total, from discounts, gift card or free lines, turns the button into a
                // booking confirmation and makes checkout place the order directly. It also greys
                // and disables the credit and code buttons so nothing more can be applied.
                if (_totalCartAmount == 0)
                {
                    btnProceedPay.Text = "CONFIRM BOOKING";
                    _nobillingPage = true;
                    frmPayLater.IsVisible = false;
                    object BackgroundResource;
                    Application.Current.Resources.TryGetValue("DisabledButtonColor", out BackgroundResource);
                    object TextResource;
                    Application.Current.Resources.TryGetValue("DisabledButtonTextColor", out TextResource);

                    instoreamountBtn.BackgroundColor = (Color)BackgroundResource;
                    instoreamountBtn.TextColor = (Color)TextResource;
                    promoCodeBtn.BackgroundColor = (Color)BackgroundResource;
                    promoCodeBtn.TextColor = (Color)TextResource;
                    giftCardBtn.BackgroundColor = (Color)BackgroundResource;
                    giftCardBtn.TextColor = (Color)TextResource;
                    referalCodeBtn.BackgroundColor = (Color)BackgroundResource;
                    referalCodeBtn.TextColor = (Color)TextResource;

                    instoreamountBtn.IsEnabled = false;
                    promoCodeBtn.IsEnabled = false;
                    giftCardBtn.IsEnabled = false;
                    referalCodeBtn.IsEnabled = false;
                }

            }
            catch (Exception ex)
            {
                _ = ex.Message;
                // The totals may be half updated, so the customer is told they could not be loaded.
                PopUp.AlertPopup alert = new PopUp.AlertPopup("A", "Error while loading the cart totals. Please try again.", true, 50, 30);
                alert.Show();
            }
        }

        private void CartList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

        }

        /// <summary>
        /// Chooses the next step from the fields set by the footer pass. If billing is skipped,
        /// products still go to the address page, and anything else is ordered here after a
        /// confirmation. If billing is needed, products go to the address page and everything else
        /// to the billing address page.
        /// </summary>
        private async void CheckoutButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A second tap while a checkout is running is ignored; the flag is cleared once
                // the chosen branch completes.
                if (_userTapped)
                {
                    return;
                }
                else
                {
                    if (_cartCount > 0)
                    {
                        _userTapped = true;
                        CheckoutDetailsModel checkoutDetailsModel = new CheckoutDetailsModel();
                        // The total handed on is the already discounted, clamped amount shown in
                        // the footer.
                        checkoutDetailsModel.CartTotal = _totalCartAmount;
                        checkoutDetailsModel.AppointmentSlotsForCalenderEvent = _appointmentSlotsForCalenderEvent;
                        checkoutDetailsModel.couponCodes = couponCodes;
                        if (_nobillingPage == true)
                        {
                            if (_isCartHasProducts == true)
                            {
                                await Navigation.PushAsync(new Product.ProductAdressDetailsPage(App.Resolve<IAddressBusiness>(), _isPickUpfromStore, _showShippingAddress, checkoutDetailsModel));
                            }
                            else
                            {
                                bool isSuccess = false;
                                string invoicenumber = "";

                                // Any text in couponAppliedText counts as a Groupon code having
                                // been applied.
                                if (_isGroupOnService && string.IsNullOrEmpty(couponAppliedText.Text))
                                {

                                    PopUp.AlertPopup alert = new PopUp.AlertPopup("A", "Please apply groupon code to proceed.", true, 50, 40);
                                    alert.Show();
                                }
                                else
                                {
                                    var confirmConfig = new PopUp.ConfirmPopup("Warning",
                                   "Confirm checkout.",
                                   "OK",
                                   "Cancel");

                                    if (await confirmConfig.Show())
                                    {
                                        try
                                        {
                                            CheckoutModel checkoutModel = new CheckoutModel();
                                            CheckoutCardDetails checkoutCardDetails = new CheckoutCardDetails();
                                            checkoutModel.requestType = "completeOrder";
                                            checkoutModel.apiUsername = _username;
                                            checkoutModel.apiKey = _apiKey;
                                            checkoutModel.customerId = _customerId;
                                            checkoutModel.providerId = _providerId;
                                            // No card details are sent on this path: the card
                                            // fields are empty strings and exitingcardid and
                                            // saveCard are "0".
                                            checkoutModel.payLater = "0";
                                            checkoutCardDetails.gateway = "";
                                            // The amount is the double's ToString under the
                                            // current culture.
                                            checkoutCardDetails.amount = _totalCartAmount.ToString();
                                            checkoutCardDetails.selectedBillingAddress = "";
                                            checkoutCardDetails.exitingcardid = "0";
                                            checkoutCardDetails.cardholdername = "";
                                            checkoutCardDetails.cardnumber = "";
                                            checkoutCardDetails.expiryYear = "";
                                            checkoutCardDetails.expiryMonth = "";
                                            checkoutCardDetails.cvv = "";
                                            checkoutCardDetails.saveCard = "0";
                                            checkoutModel.carddetails = checkoutCardDetails;
                                            checkoutModel.couponcodes = couponCodes;
                                            // The whole model, with the coupon object nested in
                                            // it, is sent to the service as one JSON string.
                                            var CheckObj = JsonConvert.SerializeObject(checkoutModel);
                                            string orderno = await _cartBusiness.CartCheckout(CheckObj);
                                            // Only a non-empty order number counts as success.
                                            // Otherwise the user is told after the catch and
                                            // stays on the cart page.
                                            if (!string.IsNullOrEmpty(orderno))
                                            {
                                                invoicenumber = orderno;
                                                isSuccess = true;
                                            }
                                            if (isSuccess == true)
                                            {
                                                var PopUpView = new PopUp.PaymentSuccessPopup(invoicenumber, false);
                                                // Closing the success popup with a done result leads
                                                // to the navigation in CallbackPaymentMethod.
                                                PopUpView.CallbackEvent += (c, isPopupdone) => CallbackPaymentMethod(c, isPopupdone);
                                                PopUpView.Show();
                                                await PopupNavigation.Instance.PushAsync(PopUpView);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            _ = ex.Message;
                                        }
                                        // An order not placed, by an empty reply or a failed call, is told.
                                        if (!isSuccess)
                                        {
                                            PopUp.AlertPopup alert = new PopUp.AlertPopup("A", "Your order could not be placed. Please try again.", true, 50, 30);
                                            alert.Show();
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // When billing is needed, product carts pass the pickup and shipping
                            // flags to the address page, which may show either or both.
                            if (_isCartHasProducts == true)
                            {
                                await Navigation.PushAsync(new Product.ProductAdressDetailsPage(App.Resolve<IAddressBusiness>(), _isPickUpfromStore, _showShippingAddress, checkoutDetailsModel));
                            }
                            else
                            {
                                await Navigation.PushAsync(new BillingAddressDetailsPage(App.Resolve<IAddressBusiness>(), checkoutDetailsModel));
                            }
                        }
                        _userTapped = false;
                    }
                    else
                    {
                        // For an empty cart the alert is awaited first, then the home page for
                        // this provider is pushed.
                        await DisplayAlert("Notification", "The Cart is Empty to Continue.", "Go to Home");
                        if (_providerId == "2669")
                        {
                            await Navigation.PushAsync(new Dashboard.DashboardNewPage(App.Resolve<IDashboardBusiness>()));
                        }
                        else
                        {
                            await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _ = ex.Message;
            }
        }

        /// <summary>
        /// Pushes a new home page instead of popping this one, so the cart page stays on the
        /// navigation stack below it.
        /// </summary>
        private async void Back_Clicked(object sender, EventArgs e)
        {
            if (_providerId == "2669")
            {
                await Navigation.PushAsync(new Dashboard.DashboardNewPage(App.Resolve<IDashboardBusiness>()));
            }
            else
            {
                await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false));
            }
        }


        private async void RemoveItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The sender is the remove label, and its binding context is the CartModel row it
                // sits in. Any other sender throws, and the exception is swallowed below.
                Label labelObj = sender as Label;
                CartModel cartItem = labelObj.BindingContext as CartModel;
                var confirmConfig = new PopUp.ConfirmPopup("Warning",
               "Are you sure do you want delete the item.",
               "OK",
               "Cancel");

                var confirmResult = await confirmConfig.Show();
                if (confirmResult)
                {
                    // Called without awaiting; the deletion and the reload of the cart finish
                    // after this handler returns.
                    DeleteCartItem(cartItem.Id);
                }
            }
            catch (Exception ex)
            {
                _ = ex.Message;
            }
        }

    }
}
