/*
 * Shows a review of one class signup held in a ClassItemModel and adds it to the cart. The
 * constructor reads the customer's name, API key, customer id and provider id from application
 * properties, and OnAppearing fills the labels from the model. A tap on the button looks up the
 * customer's packages for this class: if one exists, a redeem popup decides whether AddtoCart gets
 * that package; otherwise AddtoCart runs at once. AddtoCart saves class and add-on lines through
 * ICartBusiness, then shows a checkout popup whose callback opens the feature list or the cart.
 * After a successful add, the page consumes back presses.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Class
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassItemReviewPage : ContentPage
    {
        /// <summary>
        /// _cartBusiness saves every cart line; _classBusiness is used only to look up the
        /// customer's packages for this class.
        /// </summary>
        readonly ICartBusiness _cartBusiness;
        readonly IClassBusiness _classBusiness;
        /// <summary>
        /// Filled once in the constructor and sent with every business call; AddtoCart re-reads the
        /// customer and provider ids from the properties instead of using these fields.
        /// </summary>
        public string _username, _apiKey, _customerId;
        public ClassItemModel _classItemModel;
        public string _providerId;
        /// <summary>
        /// Set while Button_Clicked awaits the package lookup, so a second tap during that wait
        /// returns at once instead of starting another lookup.
        /// </summary>
        bool _userTapped;
        /// <summary>
        /// Becomes true only after a successful add; from then on OnBackButtonPressed reports the
        /// back press as handled.
        /// </summary>
        private bool backButton = false;
        public ClassItemReviewPage(ICartBusiness cartBusiness, IClassBusiness classBusiness, ClassItemModel classItemModel)
        {
            _cartBusiness = cartBusiness;
            _classBusiness = classBusiness;
            // All four property keys must be present with non-null values, or the constructor
            // throws before the page is built.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _classItemModel = classItemModel;

            InitializeComponent();
            // The background image is optional; without the key, the image keeps whatever the XAML
            // gives it.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }

        /// <summary>
        /// Runs on every appearance, so each label is set again from the model; the loader is shown
        /// at the start and hidden at the end of the same synchronous pass.
        /// </summary>
        protected override void OnAppearing()
        {
            ClassItemReviewLoader.IsVisible = true;
            ClassItemReviewLoader.IsRunning = true;
            ClassItemReviewContentPage.Title = _classItemModel.CategoryName;
            image.Source = _classItemModel.ImageSourceForViewPage;
            ClassName.Text = _classItemModel.Name;
            // Cleared first because the slot loop below appends to the existing text whenever it
            // is non-empty; without this, a second appearance would repeat every slot.
            slots.Text = "";
            details.Text = _classItemModel.Description;
            details.IsVisible = !string.IsNullOrEmpty(_classItemModel.Description);
            // A null Description is treated as short. More than 140 characters clips the text to
            // three lines and shows the "more" link.
            if (_classItemModel.Description != null && _classItemModel.Description.Length > 140)
            {
                details.MaxLines = 3;
                lblmore.IsVisible = true;
            }
            else
            {
                lblmore.IsVisible = false;
            }
            // "C2" formats with the current culture's currency symbol and two decimals. The
            // regular price can be struck through by the model while the discounted price is shown
            // beside it.
            price.Text = string.Format("{0:C2}", _classItemModel.Price);
            price.TextDecorations = _classItemModel.RegularPriceStrike;
            discountPrice.IsVisible = _classItemModel.IsDiscountAmount;
            // The text is always built, but the label shows only when the model reports a discount
            // amount.
            discountPrice.Text = string.Format("{0:C2}", _classItemModel.DiscountedPrice) + "  (Full Payment)";
            // Each chosen slot becomes "date  time", and slots are joined with ";" and a line
            // break. For example, slots ("Mon 5", "9:00") and ("Tue 6", "10:00") give "Mon 5
            // 9:00;" then "Tue 6  10:00" on the next line. Full-day classes also append a tab,
            // "by" and the slot's resource name.
            if (_classItemModel.SelectedSessionModel != null && _classItemModel.SelectedSessionModel.Count() > 0)
            {
                foreach (var item in _classItemModel.SelectedSessionModel.ToList())
                {
                    if (_classItemModel.SignupRequirementId == (int)SignupRequirementEnum.FullDayClass)
                    {
                        slots.Text = string.IsNullOrEmpty(slots.Text) ? item.SlotDate + "  " + item.SlotTime + "\t by" + item.ResouceName : slots.Text + ";\r\n" + item.SlotDate + "  " + item.SlotTime + "\t by" + item.ResouceName;
                    }
                    else
                    {
                        slots.Text = string.IsNullOrEmpty(slots.Text) ? item.SlotDate + "  " + item.SlotTime : slots.Text + ";\r\n" + item.SlotDate + "  " + item.SlotTime;
                    }
                }
            }
            else
                slots.Text = _classItemModel.SessionDates.ToString().Replace("<br/>", ";\r\n");
            // For full-day classes each slot line already names its resource, so the single
            // resource row is hidden.
            if (_classItemModel.SignupRequirementId == (int)SignupRequirementEnum.FullDayClass)
            {
                resourceStk.IsVisible = false;
            }
            else
            {
                resourceStk.IsVisible = true;
                resourceName.Text = _classItemModel.ResourceName;
            }
            // Without a chosen payment method, the label reads "None".
            if (_classItemModel.SelectedPaymentMethod != null)
            {
                payment.Text = _classItemModel.SelectedPaymentMethod.PaymentType;
            }
            else
            {
                payment.Text = "None";
            }
            // Add-on display names are joined one per line with a trailing comma, and the whole
            // add-on section is hidden when none are chosen.
            if (_classItemModel.SelectedAddOnsModelList != null && _classItemModel.SelectedAddOnsModelList.Count() > 0)
            {
                string result = string.Join(",\r\n", _classItemModel.SelectedAddOnsModelList.Select(i =>
                {
                    return i.DisplayNameAndType;
                }));
                addOns.Text = result;
                addOnsLayout.IsVisible = true;
            }
            else
            {
                addOnsLayout.IsVisible = false;
            }
            // With no members chosen, the members label is left as it was.
            if (_classItemModel.SelectedPersonModel != null && _classItemModel.SelectedPersonModel.Count() > 0)
            {
                string result = string.Join(",\r\n", _classItemModel.SelectedPersonModel.Select(i =>
                {
                    return i.FullName;
                }));
                members.Text = result;
            }
            location.Text = _classItemModel.LocationName;
            ClassItemReviewLoader.IsVisible = false;
            ClassItemReviewLoader.IsRunning = false;
        }

        /// <summary>
        /// Subscribes to the popup's callback before pushing it, so the choice made in the popup
        /// reaches CallbackMethod.
        /// </summary>
        private async void ShowReedemPopup(ClassPackagesModel packageModel)
        {
            PackageReedemDetailsPopup packageReedemDetailsPopup = new PackageReedemDetailsPopup(packageModel);
            packageReedemDetailsPopup.CallbackEvent += (sender, isPopupdone) => { CallbackMethod(sender, isPopupdone); };
            await PopupNavigation.Instance.PushAsync(packageReedemDetailsPopup);
        }

        /// <summary>
        /// Adds nothing when the popup closes without being done. When it is done, the class is
        /// added with the popup's package if the user chose to redeem, and without a package
        /// otherwise.
        /// </summary>
        private void CallbackMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone)
            {
                PackageReedemDetailsPopup popup = (PackageReedemDetailsPopup)sender;
                if (popup._procceedToReedem == true)
                {
                    AddtoCart(popup._packageModel);
                }
                else
                {
                    AddtoCart();
                }
            }
        }

        /// <summary>
        /// Entry point for adding to the cart: the package lookup decides whether the redeem popup
        /// is shown first.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (_userTapped)
            {
                return;
            }
            else
            {
                _userTapped = true;
                // Query fragment sent to the package lookup; for customer 12 and class 34 it is
                // "&customerId=12&serviceId=34&itemType=class".
                string searchString = "&customerId=" + _customerId + "&serviceId=" + _classItemModel.Id.ToString() + "&itemType=class";
                var packageModelList = await _classBusiness.GetClassPackageListByCustomerId(_username, _apiKey, searchString);
                if (packageModelList != null && packageModelList.Count() > 0)
                {
                    // Only the first package returned is offered for redemption.
                    var packageModel = packageModelList.First();
                    ShowReedemPopup(packageModel);
                }
                else
                {
                    AddtoCart();
                }
                // ShowReedemPopup and AddtoCart are async void, so this runs once their first
                // await starts and not when the popup closes or the saves finish; repeated adds
                // are held back by the Buttonframe check in AddtoCart.
                _userTapped = false;
            }
        }

        /// <summary>
        /// Saves the class as one or more cart lines, with optional package ids and add-on lines,
        /// then shows success or an alert chosen from the last response message. The body runs only
        /// while Buttonframe is enabled and the first step disables it, so each page instance
        /// enters it at most once.
        /// </summary>
        async void AddtoCart(ClassPackagesModel packageModel = null)
        {
            bool isSuccess = false;
            string parentCartId = "0";
            string message = string.Empty;
            CartModel model = new CartModel();
            if (_classItemModel != null && _classItemModel.Id > 0 && Buttonframe.IsEnabled == true)
            {
                Buttonframe.IsEnabled = false;
                // TryGetValue yields object; the casts below need both resources to be present as
                // Color values.
                Application.Current.Resources.TryGetValue("DisabledButtonColor", out var ButtonColor);
                Application.Current.Resources.TryGetValue("DisabledButtonTextColor", out var ButtonTextColor);
                Buttonframe.BackgroundColor = (Color)ButtonColor;
                addtoCart.BackgroundColor = (Color)ButtonColor;
                addtoCart.TextColor = (Color)ButtonTextColor;
                model.Id = 0;
                // int.Parse requires both stored ids to be integer strings.
                model.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                model.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                model.ItemName = _classItemModel.Name;
                model.ItemType = "class";
                model.ItemId = _classItemModel.Id;
                // A positive discounted price wins; otherwise the regular price is used. For
                // example, DiscountedPrice 0 and Price 25.50 give 25.5.
                model.Price = _classItemModel.DiscountedPrice > 0 ? double.Parse(_classItemModel.DiscountedPrice.ToString()) : double.Parse(_classItemModel.Price.ToString());
                model.DeliveryPrice = 0;
                model.Quantity = 1;
                model.HasProperties = false;
                model.IsProduct = false;
                model.IsClass = true;
                model.IsService = false;
                model.ImageName = _classItemModel.Image;
                model.PaymentOption = _classItemModel.PaymentOptionType.ToString();
                model.ClassPaymentOptionModel = _classItemModel.SelectedPaymentMethod;
                model.SignupRequirement = _classItemModel.SignupRequirementId;
                // WaitlistStart is set only for waitlist classes; otherwise it keeps the CartModel
                // default.
                if (_classItemModel.WaitListRequirement)
                    model.WaitlistStart = "1";
                if (packageModel != null)
                {
                    model.PackageEnrollmentId = packageModel.PackageEnrollmentId.ToString();
                    model.PackageItemId = packageModel.PackageItemId.ToString();
                }
                // Per-session path: one save per session and member, from the second chosen session
                // on. A failed save only breaks out of the member loop, so the next session is still
                // tried. No add-ons are saved on this path; the first chosen session goes by the path
                // below, so each member's add-ons go with that member's first session line only.
                if (_classItemModel.SelectedSessionModel != null && _classItemModel.SelectedSessionModel.Count() > 0)
                {
                    // The same model object is reused and changed between saves; only the session
                    // id, dates and member id change, so every line shares the price, payment and
                    // package fields set above.
                    foreach (var sessionItem in _classItemModel.SelectedSessionModel.ToList().Skip(1))
                    {
                        model.ClassSessionId = sessionItem.Id.ToString();
                        model.ClassSessionDates = sessionItem.SlotDate + "  " + sessionItem.SlotTime;
                        if (_classItemModel.SelectedPersonModel != null && _classItemModel.SelectedPersonModel.Count() > 0)
                        {
                            foreach (var personItem in _classItemModel.SelectedPersonModel.ToList())
                            {
                                model.MemberId = personItem.Id;
                                var response = await _cartBusiness.SavetoCart(_username, _apiKey, model);
                                message = response.message;
                                // A success here keeps isSuccess true even if a later save fails,
                                // and the last response's message is what the alerts at the end
                                // inspect.
                                if (response.message.Trim().ToUpper() == "CART ADDED")
                                {
                                    isSuccess = true;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                {
                    // The first chosen session, or with none chosen the class's own session ids and
                    // dates, go in one cart line per member, with that member's add-ons.
                    var firstSession = _classItemModel.SelectedSessionModel?.FirstOrDefault();
                    // Sessions and SessionDates from the class model are used as they are when no
                    // slot was chosen.
                    model.ClassSessionId = firstSession != null ? firstSession.Id.ToString() : _classItemModel.Sessions;
                    model.ClassSessionDates = firstSession != null ? firstSession.SlotDate + "  " + firstSession.SlotTime : _classItemModel.SessionDates;
                    if (_classItemModel.SelectedPersonModel != null && _classItemModel.SelectedPersonModel.Count() > 0)
                    {
                        foreach (var personItem in _classItemModel.SelectedPersonModel.ToList())
                        {
                            model.MemberId = personItem.Id;
                            var response = await _cartBusiness.SavetoCart(_username, _apiKey, model);
                            message = response.message;
                            if (response.message.Trim().ToUpper() == "CART ADDED")
                            {
                                // The returned cartId becomes the parent of this member's add-on
                                // lines, so it is replaced on each member's successful class save.
                                parentCartId = response.cartId;
                                isSuccess = true;
                            }
                            else
                            {
                                // A failed class save stops the member loop; members after it get
                                // no class or add-on lines.
                                break;
                            }

                            // Add-ons are saved again for every member, each linked to that
                            // member's class line. Every add-on reuses the single addOnsCartModel,
                            // and Options is reset for add-ons that have none.
                            if (isSuccess && _classItemModel.SelectedAddOnsProductItemModel != null && _classItemModel.SelectedAddOnsProductItemModel.Count() > 0)
                            {
                                // One add-on model is created per member and overwritten for each
                                // add-on product before its save.
                                CartModel addOnsCartModel = new CartModel();
                                foreach (var _productItemModel in _classItemModel.SelectedAddOnsProductItemModel)
                                {
                                    // Each chosen add-on product is matched to its add-on entry by
                                    // AddOnItemId; that entry supplies the inventory id, options
                                    // and add-on price.
                                    var addOnsProductItem = _classItemModel.SelectedAddOnsModelList.Where(c => c.AddOnItemId == _productItemModel.Id).FirstOrDefault();
                                    if (_productItemModel != null && _productItemModel.Id > 0)
                                    {
                                        addOnsCartModel.Id = 0;
                                        addOnsCartModel.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                                        addOnsCartModel.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                                        addOnsCartModel.ItemName = _productItemModel.Name;
                                        addOnsCartModel.ItemType = "product";
                                        addOnsCartModel.ItemId = _productItemModel.Id;
                                        addOnsCartModel.Price = double.Parse(_productItemModel.Price.ToString());
                                        addOnsCartModel.DeliveryPrice = double.Parse(_productItemModel.DeliveryPrice.ToString());
                                        addOnsCartModel.Quantity = _productItemModel.Quantity;
                                        addOnsCartModel.IsProduct = true;
                                        addOnsCartModel.IsClass = false;
                                        addOnsCartModel.IsService = false;
                                        addOnsCartModel.IsAddOn = true;
                                        addOnsCartModel.InventoryId = addOnsProductItem.InventoryId;
                                        addOnsCartModel.IsPickUpfromStore = _productItemModel.IsPickupFromStore;
                                        addOnsCartModel.ImageName = _productItemModel.ImageName;
                                        addOnsCartModel.IsShippingProductsAvaialble = "0";
                                        addOnsCartModel.ParentCartId = parentCartId;
                                        
                                        // Three shipping options mark the add-on as needing
                                        // shipping; every other option leaves the flag at "0".
                                        if (_productItemModel.ShippingOption == (int)AdminShippingOptions.DeliveryByOwner || _productItemModel.ShippingOption == (int)AdminShippingOptions.Shippo || _productItemModel.ShippingOption == (int)AdminShippingOptions.ServicesV2API)
                                        {
                                            addOnsCartModel.IsShippingProductsAvaialble = "1"; // product requires shipping
                                        }
                                        
                                        //Option
                                        if (addOnsProductItem.Options != null)
                                        {
                                            addOnsCartModel.Options = addOnsProductItem.Options;
                                            double optionSurChargePrice = 0;
                                            foreach (var itemOption in addOnsProductItem.Options.ToList())
                                            {
                                                optionSurChargePrice = optionSurChargePrice + itemOption.OptionSurcharge;
                                            }
                                            addOnsCartModel.Price = addOnsProductItem.AddOnPrice + optionSurChargePrice;
                                        }
                                        else
                                        {
                                            addOnsCartModel.Options = null;
                                        }
                                        
                                        var cartAddOnsResponse = await _cartBusiness.SavetoCart(_username, _apiKey, addOnsCartModel);
                                        // message comes from the add-on's response.
                                        message = cartAddOnsResponse.message;
                                        // An add-on counts as saved when its trimmed, upper-cased
                                        // message is "CART ADDED" or "CART ITEM UPDATED".
                                        if (cartAddOnsResponse.message.Trim().ToUpper() == "CART ADDED" || message.Trim().ToUpper() == "CART ITEM UPDATED")
                                        {
                                            isSuccess = true;
                                        }
                                        else
                                        {
                                            // A failed add-on turns isSuccess false; the next
                                            // member's successful class save turns it true again,
                                            // so the final outcome follows the last save made.
                                            isSuccess = false;
                                        }

                                        // This alert is shown when the add-on save fails.
                                        if (!isSuccess)
                                        {
                                            var btn = new AlertPopup("A", "You cannot have two different payment types (Full, Installment or Recurring) in the same cart for checkout.", false, 140, 100);
                                            btn.Show();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // When no save is made at all, for example with no members chosen, isSuccess stays
                // false and message stays empty, so none of the alerts below is shown.
                if (isSuccess)
                {
                    ShowCheckOutPopup();
                    // Marks the cart countdown as started for other parts of the app through
                    // application properties; the back-button flag makes this page keep the user
                    // after a successful add.
                    Application.Current.Properties["IsCountDownTimerStart"] = "True";
                    backButton = true;

                }
                else if (message.ToUpper().Contains("DUPLICATE"))
                {
                    var btn = new AlertPopup("A", "This session has already been in cart for the selected family/guest.", false, 140, 100);
                    btn.Show();
                }
                else if (message.ToUpper().Contains("PAYMENT"))
                {
                    var btn = new AlertPopup("A", "You cannot have two different payment types (Full, Installment or Recurring) in the same cart for checkout.", false, 140, 100);
                    btn.Show();
                }
                else if (message.ToUpper().Contains("GROUPON SERVICE ITEM CANNOT BE ADDED TO CART"))
                {
                    var btn = new AlertPopup("A", "Groupon Service item can't be added to cart.", false, 140, 100);
                    btn.Show();

                }
            }
        }

        /// <summary>
        /// Uses the "ClassName" property as the label for the item kind when present, and "Class"
        /// otherwise.
        /// </summary>
        private async void ShowCheckOutPopup()
        {
            string productType = "Class";
            if (Application.Current.Properties.ContainsKey("ClassName"))
            {
                productType = Application.Current.Properties["ClassName"].ToString();
            }

            var btn = new CheckoutsuccessPopup(productType, _classItemModel.Name);
            // The checkout popup reports back through CallbackCheckOutMethod, which picks the next
            // page.
            btn.CallbackEvent += (sender, isPopupdone) => { CallbackCheckOutMethod(sender, isPopupdone); };
            await PopupNavigation.Instance.PushAsync(btn);
        }

        /// <summary>
        /// Continue shopping opens the feature list; any other choice, or closing the popup without
        /// finishing, opens the cart. Pages are built with dependencies from App.Resolve.
        /// </summary>
        private async void CallbackCheckOutMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone)
            {
                if (((CheckoutsuccessPopup)sender)._isContinueShopping == true)
                {
                    await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false));
                }
                else
                {
                    await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>(), null));
                }
            }
            else
            {
                await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>(), null));
            }
        }

        /// <summary>
        /// Shows the full description, including the part clipped by the three-line limit.
        /// </summary>
        private async void MoreLabel_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new DescriptionPopup(_classItemModel.Description, "Description"));
        }

        /// <summary>
        /// The base result is ignored; true consumes the back press once something was added, and
        /// false lets the normal back navigation run.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {

            base.OnBackButtonPressed();

            if (backButton)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
    }
}
