/*
 * Applies the promotion, deal-site, gift-card and referral codes (types 1 to 4) returned by the
 * promotional popup, changes item quantities, removes a promotion and places a pay-later order for
 * the cart page. The handlers share page fields: productwiseDisc, storeCreditAppliedAmt,
 * giftCardAmount, advanceBookingFee, productwiseTaxAmt and cartshippingPrice feed the payable
 * total, which is kept in _totalCartAmount and shown in totalCartPrice. Each accepted code
 * replaces couponCodes, and the pay-later order sends that object together with _totalCartAmount.
 * Quantity buttons rebuild the group list through RefreshFooterValues before the change is sent,
 * and a confirmed update reloads the cart through GetCartPageValues.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace BaseXamarinApp.Views
{
    public partial class CartPage : ContentPage
    {
        /// <summary>
        /// Runs when the promotional popup closes. It applies the returned code, then recomputes
        /// discount, tax, shipping and the total shown. An exception is caught and the customer is
        /// told the code could not be applied.
        /// </summary>
        private async void CallbackMethod(object sender, bool isPopupdone)
        {
            try
            {
                // Codes are only applied when the popup reports it finished. Otherwise the total
                // is left as it was.
                if (isPopupdone)
                {
                    // The sender must be the promotional popup. Any other sender fails this cast,
                    // and the catch below then shows the error popup.
                    var popupcode = (PopUp.PramotionalPopup)sender;
                    // These two theme colours grey out the button whose code was accepted. When
                    // the total reaches zero, they also grey out each code button and the in-store
                    // credit button.
                    object buttonDisableColor;
                    object buttonDisableTextColor;
                    Application.Current.Resources.TryGetValue("DisabledButtonColor", out buttonDisableColor);
                    Application.Current.Resources.TryGetValue("DisabledButtonTextColor", out buttonDisableTextColor);
                    var urlvalue = string.Empty;
                    // The parameters form a query fragment that starts with '&'. For example,
                    // customer 12, code SAVE10 and type 1 give
                    // "&customerId=12&code=SAVE10&type=1". The same type number picks the branch
                    // below.
                    urlvalue = "&customerId=" + _customerId +
                    "&code=" + popupcode._code.ToString()
                    + "&type=" + popupcode._type.ToString();

                    if (popupcode._type == 1)
                    {
                        // The reply is kept in the promoCodeCouponModel field, which
                        // CouponCodeRemove_Tapped sets back to null.
                        promoCodeCouponModel = await _cartBusiness.GetPromoCodeCoupon(_username, _apiKey, urlvalue);
                        if (promoCodeCouponModel != null)
                        {
                            // The advance booking fee is dropped whenever a promotion reply
                            // arrives. It therefore adds nothing to totalPriceVal below.
                            advanceBookingFee = 0.0;
                            promoCodeBtn.IsVisible = true;
                            couponApplied = true;
                            // couponApplied and promoCodeCouponModel are already set when this
                            // runs, so it works with the new promotion in place.
                            calculateProductWiseDisc();
                            // Only a positive amount counts as accepted. It is added to
                            // _totalCouponAmount, and the promotion button is locked so a second
                            // promotion cannot be entered.
                            if (promoCodeCouponModel.Amount > 0)
                            {
                                _totalCouponAmount += promoCodeCouponModel.Amount;
                                promoCodeBtn.IsEnabled = false;
                                promoCodeBtn.BackgroundColor = (Color)buttonDisableColor;
                                promoCodeBtn.TextColor = (Color)buttonDisableTextColor;
                                couponShow.IsVisible = true;
                                // With code SAVE10, item names "Shirt" and amount 5, the text
                                // reads: Promotion "SAVE10" applied for "Shirt". Amount Deducted -
                                // $5.00. The currency format follows the current culture.
                                couponAppliedText.Text = "Promotion \"" + popupcode._code.ToString() + "\" " + "applied" + " for " + "\"" + promoCodeCouponModel.ItemNames.ToString() + "\". " + "Amount" + " Deducted - " + string.Format("{0:C2}", promoCodeCouponModel.Amount);
                                var cart = new CartModel();
                                // A new CouponCodes object replaces the field for each accepted
                                // code, so only the last accepted code goes with the pay-later
                                // order.
                                couponCodes = new CouponCodes();
                                couponCodes.code = popupcode._code.ToString();
                                couponCodes.type = popupcode._type.ToString();
                                couponCodes.discountamt = promoCodeCouponModel.Amount.ToString();
                                cart.couponcodes = couponCodes;
                            }
                            else if (!string.IsNullOrEmpty(promoCodeCouponModel.Message))
                            {
                                // A reply with no positive amount but with a message hides the
                                // applied-coupon area and shows the message. A reply with neither
                                // changes nothing here.
                                couponShow.IsVisible = false;
                                PopUp.AlertPopup popup = new PopUp.AlertPopup("A", promoCodeCouponModel.Message, true, 60, 30);
                                popup.Show();
                            }
                        }
                    }
                    else if (popupcode._type == 2)
                    {
                        // Type 2 is the deal-site code that the GroupOnButton opens the popup for.
                        GrouponCouponModel grouponCouponModel = await _cartBusiness.GetGrouponCodeCouponValue(_username, _apiKey, urlvalue);
                        if (grouponCouponModel != null)
                        {
                            // A positive id marks an accepted deal-site code. The amount is added
                            // to the coupon total, so it stacks with any promotion already
                            // applied, and, as a referral code does, it becomes the discount taken
                            // off the total below.
                            if (grouponCouponModel.GrouponId > 0)
                            {
                                _totalCouponAmount += grouponCouponModel.Amount;
                                productwiseDisc = grouponCouponModel.Amount;
                                stkcouponapply.IsVisible = true;
                                couponAppliedText.Text = "Groupon code " + popupcode._code.ToString() + " applied successfully.";
                                groupOnBtn.IsEnabled = false;
                                groupOnBtn.BackgroundColor = (Color)buttonDisableColor;
                                groupOnBtn.TextColor = (Color)buttonDisableTextColor;

                                var cart = new CartModel();
                                couponCodes = new CouponCodes();
                                couponCodes.code = popupcode._code.ToString();
                                couponCodes.type = popupcode._type.ToString();
                                couponCodes.discountamt = grouponCouponModel.Amount.ToString();
                                cart.couponcodes = couponCodes;
                            }
                            else if (!string.IsNullOrEmpty(grouponCouponModel.Message))
                            {
                                stkcouponapply.IsVisible = false;
                                PopUp.AlertPopup popup = new PopUp.AlertPopup("A", grouponCouponModel.Message, true, 60, 30);
                                popup.Show();
                            }
                        }
                    }
                    else if (popupcode._type == 3)
                    {
                        // Type 3 is a gift card. It counts only when the reply exists and carries
                        // a positive amount. Otherwise the invalid-gift-card alert is shown.
                        GiftCardCouponModel giftCardCouponModel = await _cartBusiness.GetGiftCardCoupon(_username, _apiKey, urlvalue);
                        if (giftCardCouponModel != null && giftCardCouponModel.Amount > 0)
                        {
                            // The gift card amount is not added to productwiseDisc. It is kept
                            // apart and taken off only after tax and shipping have been added
                            // below.
                            giftCardAmount = giftCardCouponModel.Amount;
                            giftCardAppliedText.Text = "Gift card code " + "\"" + popupcode._code.ToString() + "\"" + " applied successfully." + " Amount" + " Deducted - " + string.Format("{0:C2}", giftCardCouponModel.Amount);
                            giftCardBtn.IsEnabled = false;
                            giftCardBtn.BackgroundColor = (Color)buttonDisableColor;
                            giftCardBtn.TextColor = (Color)buttonDisableTextColor;
                            giftCardShow.IsVisible = true;
                            // This discount text is shown only briefly. Below, it is replaced with
                            // the combined discount, or hidden when that sum is zero.
                            discountAmount.Text = string.Format("Discount:   {0:C2}", productwiseDisc);
                            var cart = new CartModel();
                            couponCodes = new CouponCodes();
                            couponCodes.code = popupcode._code.ToString();
                            couponCodes.type = popupcode._type.ToString();
                            couponCodes.discountamt = giftCardCouponModel.Amount.ToString();
                            cart.couponcodes = couponCodes;
                        }
                        else
                        {
                            giftCardShow.IsVisible = false;
                            PopUp.AlertPopup popup = new PopUp.AlertPopup("A", "Invalid Giftcard applied..", true, 60, 30);
                            popup.Show();
                        }
                    }
                    else if (popupcode._type == 4)
                    {
                        // Type 4 is a referral code. It is accepted only with a positive amount,
                        // and otherwise the invalid-referral alert is shown.
                        ReferralCodeCouponModel refferalCodeCouponModel = await _cartBusiness.GetReferralCodeCoupon(_username, _apiKey, urlvalue);
                        if (refferalCodeCouponModel != null && refferalCodeCouponModel.Amount > 0)
                        {
                            // The amount is kept in referralCodeAmount, and it also sets
                            // productwiseDisc a few lines down.
                            referralCodeAmount = refferalCodeCouponModel.Amount;
                            referralCodeAppliedText.Text = "Referral code " + "\"" + popupcode._code.ToString() + "\"" + " applied successfully." + " Amount" + " Deducted - " + string.Format("{0:C2}", refferalCodeCouponModel.Amount);
                            referalCodeBtn.IsEnabled = false;
                            referalCodeBtn.BackgroundColor = (Color)buttonDisableColor;
                            referalCodeBtn.TextColor = (Color)buttonDisableTextColor;
                            referralCodeShow.IsVisible = true;
                            // A referral code replaces productwiseDisc, so it comes off the items as
                            // a promotion does.
                            productwiseDisc = refferalCodeCouponModel.Amount;
                            discountAmount.Text = string.Format("Discount:   {0:C2}", productwiseDisc);
                            var cart = new CartModel();
                            couponCodes = new CouponCodes();
                            couponCodes.code = popupcode._code.ToString();
                            couponCodes.type = popupcode._type.ToString();
                            couponCodes.discountamt = refferalCodeCouponModel.Amount.ToString();
                            cart.couponcodes = couponCodes;
                        }
                        else
                        {
                            referralCodeShow.IsVisible = false;
                            PopUp.AlertPopup popup = new PopUp.AlertPopup("A", "Invalid Referralcode applied..", true, 60, 30);
                            popup.Show();
                        }
                    }
                    // Handling any code clears the in-store credit already applied and hides the
                    // remaining-credit line. The customer must apply credit again against the new
                    // total.
                    storeCreditAppliedAmt = 0;
                    slRemainigIstAmt.IsVisible = false;
                    lblReaminingInsAmt.Text = "";

                    if (StoreAmountval > 0)
                    {
                        // The in-store credit area is shown only when the account has a positive
                        // balance.
                        slInstoreCredit.IsVisible = true;
                    }
                    instoreamount.Text = string.Format("Available in-store credit in your account  {0:C2}", StoreAmountval);

                    // string.Format never returns null, so this test always passes and the
                    // in-store credit button becomes visible.
                    if (instoreamount.Text != null)
                    {
                        instoreamountBtn.IsVisible = true;
                    }

                    // The base total is the sum of the group totals plus the advance booking fee,
                    // before any coupon, credit or tax; it is taken after the code above, so a
                    // promotion that dropped the fee leaves it out.
                    double totalPriceVal = this._cartGroupModelList.Select(c => c.GroupTotal).Sum() + advanceBookingFee;
                    // Worked example: group totals 100 with no fee, productwiseDisc 10 and
                    // membership discount 5 make discounts of 15. That leaves 85, and tax 7 plus
                    // shipping 3 bring it to 95. A gift card of 20 then leaves 75.
                    double totalamtToPay = 0.0;
                    double storeDisAndDiscCupAmt = 0;
                    // All the discounts are summed before they are compared with the base total.
                    // Store credit is 0 at this point, because it was reset just above.
                    storeDisAndDiscCupAmt = productwiseDisc + storeCreditAppliedAmt + membershipTotalDiscout + packageTotalDiscout;
                    // When the discounts reach or pass the base total, the amount is clamped to
                    // zero instead of going negative.
                    if (storeDisAndDiscCupAmt <= totalPriceVal)
                    {
                        totalamtToPay = totalPriceVal - storeDisAndDiscCupAmt;
                    }
                    else
                    {
                        totalamtToPay = 0.0;
                    }
                    // Tax and shipping are added only when something is still owed, so a fully
                    // discounted cart stays at zero.
                    totalamtToPay = totalamtToPay > 0 ? totalamtToPay + productwiseTaxAmt + cartshippingPrice : 0;

                    // A gift card larger than the amount due brings the total to zero. The unused
                    // balance is not carried into any field here.
                    if (giftCardAmount > totalamtToPay)
                    {
                        totalamtToPay = 0;
                    }
                    else
                    {
                        totalamtToPay -= giftCardAmount;
                    }

                    totalCartPrice.Text = string.Format(" {0:C2}", totalamtToPay);
                    _totalCartAmount = totalamtToPay;
                    // The zero test compares the formatted text. Any amount under half a cent
                    // therefore also counts, and the test matches only when the culture formats
                    // zero as $0.00.
                    if (totalCartPrice.Text == " $0.00")
                    {
                        // Nothing is owed, so the button reads as a booking confirmation and
                        // _nobillingPage is set. Pay later is hidden, and the in-store credit,
                        // promotion, gift-card and referral buttons are greyed and disabled.
                        btnProceedPay.Text = "CONFIRM BOOKING";
                        _nobillingPage = true;
                        frmPayLater.IsVisible = false;
                        instoreamountBtn.BackgroundColor = (Color)buttonDisableColor;
                        instoreamountBtn.TextColor = (Color)buttonDisableTextColor;
                        promoCodeBtn.BackgroundColor = (Color)buttonDisableColor;
                        promoCodeBtn.TextColor = (Color)buttonDisableTextColor;
                        giftCardBtn.BackgroundColor = (Color)buttonDisableColor;
                        giftCardBtn.TextColor = (Color)buttonDisableTextColor;
                        referalCodeBtn.BackgroundColor = (Color)buttonDisableColor;
                        referalCodeBtn.TextColor = (Color)buttonDisableTextColor;
                        instoreamountBtn.IsEnabled = false;
                        promoCodeBtn.IsEnabled = false;
                        giftCardBtn.IsEnabled = false;
                        referalCodeBtn.IsEnabled = false;

                    }
                    // The tax label shows productwiseTaxAmt as it stands, because no code branch
                    // here changes it.
                    taxPrice.Text = string.Format("{0:C2}", productwiseTaxAmt);
                    // The label shows the combined discount sum, not the single code's amount, and
                    // it is hidden when that sum is zero.
                    if (storeDisAndDiscCupAmt > 0)
                    {
                        discountAmount.IsVisible = true;
                        discountAmount.Text = string.Format("Discount:   {0:C2}", storeDisAndDiscCupAmt);
                    }
                    else
                    {
                        discountAmount.IsVisible = false;
                    }

                }
            }
            catch (Exception ex)
            {
                var exmsg = ex.Message;
                // The totals may be half updated, so the customer is told the code could not be applied.
                PopUp.AlertPopup popup = new PopUp.AlertPopup("A", "Error while applying the code. Please try again.", true, 60, 30);
                // The error popup is shown for any exception in the handler. Fields set before the
                // failure keep their new values.
                popup.Show();
            }
        }

        private void GroupOnButton_Clicked(object sender, EventArgs e)
        {
            // Opens the popup with type 2, which CallbackMethod handles as a deal-site code.
            ShowPromotionalPopup(2);
        }

        

        private void GiftCardButton_Clicked(object sender, EventArgs e)
        {
            // Opens the popup with type 3, which CallbackMethod handles as a gift card.
            ShowPromotionalPopup(3);
        }

        private void ReferalCodeButton_Clicked(object sender, EventArgs e)
        {
            // Opens the popup with type 4, which CallbackMethod handles as a referral code.
            ShowPromotionalPopup(4);
        }
        /// <summary>
        /// Lowers the bound item's quantity by one, never below zero. For example, quantity 3
        /// becomes 2, the footer is rebuilt and the update is sent. Quantity 1 becomes 0, and the
        /// line is deleted by its Id instead of updated.
        /// </summary>
        private void minusBtn_Clicked(object sender, EventArgs e)
        {
            var button = (Button)sender;
            var selectedItem = (CartModel)button.BindingContext;
            var quantity = selectedItem.Quantity;
            quantity--;
            selectedItem.Quantity = quantity <= 0 ? 0 : quantity;

            if (quantity > 0)
            {
                this.RefreshFooterValues();
                this.UpdateCartItemQty(selectedItem);
            }
            else
            {
                this.DeleteCartItem(selectedItem.Id);
            }
        }
        /// <summary>
        /// Rebuilds the group list from the current items, recomputing each group's total from
        /// ProductTotalPrice and its shipping from DeliveryPrice, then refreshes the footer. Any
        /// exception is swallowed, which leaves the list and the visibility as they were before the
        /// failing step.
        /// </summary>
        private void RefreshFooterValues()
        {
            try
            {
                List<CartGroupModel> tempCartGroupModelList = new List<CartGroupModel>();
                foreach (CartGroupModel item in this._cartGroupModelList)
                {
                    // Empty groups are dropped, so a group whose last item was removed no longer
                    // adds to totals or shows a footer.
                    if (item.Count() > 0)
                    {
                        // Each group is copied under the same name, with null as the second
                        // argument, and its items are re-added one by one.
                        CartGroupModel newCartGroupMdl = new CartGroupModel(item.GroupName, null);

                        foreach (CartModel item1 in item.ToList())
                        {
                            newCartGroupMdl.Add(item1);
                        }
                        if (newCartGroupMdl.Count > 0)
                        {
                            newCartGroupMdl.GroupTotal = item.Select(c => c.ProductTotalPrice).Sum();
                            newCartGroupMdl.GroupShippingPrice = item.Select(c => c.DeliveryPrice).Sum();
                            tempCartGroupModelList.Add(newCartGroupMdl);
                        }
                    }
                }
                // The rebuilt list replaces the field. The totals in CallbackMethod and
                // CouponCodeRemove_Tapped then sum only the groups that remain.
                this._cartGroupModelList = tempCartGroupModelList.ToList();
                // With no groups left, the footer and cart buttons are hidden and the no-records
                // message is shown in their place.
                if (this._cartGroupModelList.Count() > 0)
                {
                    this.GetFooterValues();
                    this.footerListview.IsVisible = true;
                    this.noRecordsMessage.IsVisible = false;
                    this.cartButtons.IsVisible = true;
                }
                else
                {
                    this.footerListview.IsVisible = false;
                    this.noRecordsMessage.IsVisible = true;
                    this.cartButtons.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                var exmsg = ex.Message;
            }
        }
        /// <summary>
        /// Raises the bound item's quantity by one with no upper limit. The footer is rebuilt
        /// before the update is sent to the portal.
        /// </summary>
        private void plusBtn_Clicked(object sender, EventArgs e)
        {
            var button = (Button)sender;
            var selectedItem = (CartModel)button.BindingContext;
            var quantity = selectedItem.Quantity;
            quantity++;
            selectedItem.Quantity = quantity;
            this.RefreshFooterValues();
            if (quantity > 0)
            {
                this.UpdateCartItemQty(selectedItem);
            }
        }

        /// <summary>
        /// Fire-and-forget update. When the reply is "cart updated" (any case) the cart is loaded
        /// again, so the lines and totals show the portal's prices; errors are swallowed.
        /// </summary>
        private async void UpdateCartItemQty(CartModel selectedItem)
        {
            try
            {
                // The request carries the new quantity with the cart line Id and item Id. A null
                // in any of the ToString calls throws, and the catch ignores it.
                var modifyCartItemReqModel = new UpdateCartItemQuantityModel
                {
                    requestType = "modifyCartItemQuantity",
                    customerId = _customerId.ToString(),
                    providerId = _providerId.ToString(),
                    apiUsername = _username.ToString(),
                    apiKey = _apiKey.ToString(),
                    quantity = selectedItem.Quantity,
                    cartId = selectedItem.Id.ToString(),
                    itemId = selectedItem.ItemId.ToString()
                };
                var jsonString = JsonConvert.SerializeObject(modifyCartItemReqModel);
                var result = await _cartBusiness.UpdateCartItemQuantity(jsonString);
                // The reply is matched case-insensitively against "cart updated". Any other reply
                // leaves the locally changed quantity on screen without a reload, and a null reply
                // throws into the catch.
                var status = result.ToLower() == "cart updated";
                if (status)
                {
                    GetCartPageValues();
                }
            }
            catch (Exception ex)
            {
                var exmsg = ex.Message;
            }
        }
        private async void TapGestureRecognizerDashboard_Tapped(object sender, EventArgs e)
        {
            // Pushes a new dashboard page onto the navigation stack, resolving its business
            // service through App.Resolve each time.
            await Navigation.PushAsync(new Dashboard.DashboardNewPage(App.Resolve<IDashboardBusiness>()));
        }

        /// <summary>
        /// Public entry point that reloads the cart. It posts the reload to the main thread so it
        /// can be called from a background thread.
        /// </summary>
        public void CartRefreshList()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                this.GetCartPageValues();
            });
        }
        /// <summary>
        /// Removes the applied promotion, then recomputes the total from the group totals, package
        /// and membership amounts, tax, shipping, store credit and gift card. A gift card that was
        /// already applied stays applied, because giftCardAmount is still subtracted below.
        /// </summary>
        private void CouponCodeRemove_Tapped(object sender, EventArgs e)
        {
            try
            {
                // An empty CouponCodes object replaces the last accepted code, so a later
                // pay-later order sends no code.
                couponCodes = new CouponCodes();
                promoCodeCouponModel = null;
                this.couponApplied = false;
                this._totalCouponAmount = 0.0;
                this.couponAppliedText.Text = "";
                this.couponShow.IsVisible = false;
                // Both the advance booking fee and the registration fee are cleared. The fee added
                // a few lines down is therefore always zero here.
                advanceBookingFee = 0.0;
                registrationFee = 0.0;
                this._totalCartAmount = this._cartGroupModelList.Select(c => c.GroupTotal).Sum();
                var grouponamt = 0.0;

                // Package lines add their full ProductTotalPrice, and membership lines add
                // MemberShipDiscountedPrice, to the discount. For example, a package line of 20
                // and a membership line of 5 give 25, and productwiseDisc of 10 then makes 35.
                foreach (var item in _cartGroupModelList)
                {
                    if (item.Any(c => !string.IsNullOrEmpty(c.PackageName)))
                    {
                        foreach (var items in
                                     item.ToList().Where(c => !string.IsNullOrEmpty(c.PackageName)).ToList().Where(c => !string.IsNullOrEmpty(c.PackageName)).ToList())
                        {
                            grouponamt += items.ProductTotalPrice;
                        }
                    }
                    if (item.Any(c => !string.IsNullOrEmpty(c.MembershipName)))
                    {
                        foreach (var items in
                                     item.ToList().Where(c => !string.IsNullOrEmpty(c.MembershipName)).ToList().Where(c => !string.IsNullOrEmpty(c.MembershipName)).ToList())
                        {
                            grouponamt += items.MemberShipDiscountedPrice;
                        }
                    }
                }

                calculateProductWiseDisc();
                grouponamt = grouponamt + productwiseDisc;
                // Tax and shipping are added only when the group totals are positive, so an empty
                // or zero cart stays at zero.
                _totalCartAmount = _totalCartAmount > 0 ? _totalCartAmount + advanceBookingFee + productwiseTaxAmt + cartshippingPrice : 0;

                taxPrice.Text = string.Format("  {0:C2}", productwiseTaxAmt);
                // The in-store credit text uses the total before discounts. For example, credit 50
                // against 80 reads: In-store credit of $50 applied. Remaining in-store credit
                // $0.00.Remaining balance $30.00.
                lblReaminingInsAmt.Text = "In-store credit of" + " $" + (StoreAmountval > _totalCartAmount ? _totalCartAmount : StoreAmountval) + " " + "applied." + " Remaining in-store credit " + string.Format("{0:C2}", StoreAmountval - _totalCartAmount >= 0 ? (StoreAmountval) - _totalCartAmount : 0) + ".Remaining balance " + string.Format("{0:C2}", StoreAmountval - _totalCartAmount >= 0 ? 0 : _totalCartAmount - StoreAmountval);
                if (grouponamt + storeCreditAppliedAmt > 0)
                {
                    _totalDiscountAmount = grouponamt + storeCreditAppliedAmt;

                    // The discount is clamped. For example, a total of 110 with discounts of 35
                    // becomes 75, while discounts above the total give 0.
                    _totalCartAmount = _totalCartAmount >= grouponamt + storeCreditAppliedAmt ? _totalCartAmount - (grouponamt + storeCreditAppliedAmt) : 0;

                    this.discountAmount.Text = string.Format("Discount:   {0:C2}", _totalDiscountAmount);
                    this.discountAmount.IsVisible = true;
                }
                else
                {
                    discountAmount.Text = string.Format("Discount:   {0:C2}", 0);
                    this.discountAmount.IsVisible = false;
                }
                // The gift card comes off last and never takes the total below zero.
                if (this.giftCardAmount > _totalCartAmount)
                {
                    _totalCartAmount = 0;
                }
                else
                {
                    _totalCartAmount -= giftCardAmount;
                }
                totalCartPrice.Text = string.Format(" {0:C2}", _totalCartAmount);
                // The confirmation popup appears only after every label has been updated. An
                // exception before this point skips it silently.
                PopUp.AlertPopup msgbox = new PopUp.AlertPopup("A", "Coupon code has been removed.", true, 50, 30);
                msgbox.Show();

                object buttonDisableColor;
                object buttonDisableTextColor;
                // Although stored in the variables named for disabling, these are the theme's
                // primary button colours, used to restore the enabled look.
                Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out buttonDisableColor);
                Application.Current.Resources.TryGetValue("PageThemePrimaryButonTextColor", out buttonDisableTextColor);

                // When the deal-site service is in use, its button is shown and re-enabled for a new
                // code. Otherwise the promotion and deal-site buttons are re-enabled for a new code.
                if (this._isGroupOnService)
                {
                    this.groupOnBtn.IsVisible = true;
                    this.groupOnBtn.IsEnabled = true;
                    this.groupOnBtn.BackgroundColor = (Color)buttonDisableColor;
                    this.groupOnBtn.TextColor = (Color)buttonDisableTextColor;
                }
                else
                {
                    this.promoCodeBtn.IsEnabled = true;
                    this.promoCodeBtn.BackgroundColor = (Color)buttonDisableColor;
                    this.promoCodeBtn.TextColor = (Color)buttonDisableTextColor;
                    this.groupOnBtn.IsEnabled = true;
                    this.groupOnBtn.BackgroundColor = (Color)buttonDisableColor;
                    this.groupOnBtn.TextColor = (Color)buttonDisableTextColor;
                }
            }
            catch (Exception ex)
            {
               var exmsg=ex.Message;
            }

        }

        private async void payLaterButton_Clicked(object sender, EventArgs e)
        {
            // The button ends up disabled before the double-tap guard runs. It is enabled again
            // only on the failure path at the end.
            this.btnPayLater.IsEnabled = true;
            this.btnPayLater.IsEnabled = false;
            bool isSuccess = false;
            string invoicenumber = "";
            if (_userTapped)
                return;
            try
            {
                // An empty cart skips the order, so isSuccess stays false and the customer sees
                // the failure popup.
                if (this._cartCount > 0)
                {
                    _userTapped = true;
                    CheckoutModel param = new CheckoutModel();
                    CheckoutCardDetails carddetails = new CheckoutCardDetails();
                    param.requestType = "completeOrder";
                    param.apiUsername = _username;
                    param.apiKey = _apiKey;
                    param.customerId = _customerId;
                    param.providerId = _providerId;
                    // A pay-later order sends "1" with blank card fields, existing card id "0" and
                    // no card saving. Only the amount, taken from _totalCartAmount, is filled in.
                    param.payLater = "1";
                    carddetails.gateway = "";
                    carddetails.amount = this._totalCartAmount.ToString();
                    carddetails.selectedBillingAddress = "";
                    carddetails.exitingcardid = "0";
                    carddetails.cardholdername = "";
                    carddetails.cardnumber = "";
                    carddetails.expiryYear = "";
                    carddetails.expiryMonth = "";
                    carddetails.cvv = "";
                    carddetails.saveCard = "0";

                    param.carddetails = carddetails;
                    // The couponCodes field carries the last accepted code, or an empty object
                    // after the promotion was removed.
                    param.couponcodes = couponCodes;
                    var jsonvalue = JsonConvert.SerializeObject(param);
                    var result = await _cartBusiness.CartCheckout(jsonvalue);
                    // Any non-empty reply is treated as the invoice number. An empty reply places
                    // no order, which the customer is told after the catch.
                    if (!String.IsNullOrEmpty(result))
                    {
                        invoicenumber = result;
                        isSuccess = true;
                    }
                    if (isSuccess)
                    {

                        // The success popup receives the invoice number, and its callback is
                        // forwarded to CallbackPaymentMethod.
                        PopUp.PaymentSuccessPopup popupmessage = new PopUp.PaymentSuccessPopup(invoicenumber, false);
                        popupmessage.CallbackEvent += (o, isPopupdone) =>
                        {
                            CallbackPaymentMethod(o, isPopupdone);
                        };
                        {
                            popupmessage.Show();
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupmessage, true);
                        }
                    }
                    // This is only reached when no exception occurs. After an exception, the
                    // catch resets _userTapped.
                    _userTapped = false;
                }
            }
            catch (Exception ex)
            {
                var msg=ex.Message;
                // Clearing the flag here lets the customer tap pay later again after a failed
                // request.
                _userTapped = false;
            }
            // An order not placed is told, and pay later can be tapped again.
            if (!isSuccess)
            {
                this.btnPayLater.IsEnabled = true;
                PopUp.AlertPopup popup = new PopUp.AlertPopup("A", "Your order could not be placed. Please try again.", true, 60, 30);
                popup.Show();
            }
        }
    }
}
