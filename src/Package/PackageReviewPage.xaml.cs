/*
 * Shows a read-only review of a chosen package and lets the user add it to the cart. The
 * constructor takes session values from Application.Current.Properties. OnAppearing copies the
 * package model into the page's labels. The add button builds one CartModel and saves it once for
 * each selected member, stopping at the first save that is not accepted. A successful save opens a
 * checkout popup whose callback moves on to the feature list or the cart, and some known failure
 * messages show an alert instead.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Package
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackageReviewPage : ContentPage
    {
        private readonly ICartBusiness _cartBusiness;
        private readonly IPackageBusiness _packageBusiness;
        /// <summary>
        /// These session values are read once in the constructor and stay the same for the life of
        /// the page.
        /// </summary>
        public string _username;
        public string _apiKey;
        public string _customerId;
        public PackageItemModel _packageItemModel;
        public string _providerId;
        /// <summary>
        /// Stops a second add-to-cart run from starting while one is still awaiting the cart
        /// service.
        /// </summary>
        private bool _userTapped = false;
        public PackageReviewPage(ICartBusiness cartBusiness, IPackageBusiness packageBusiness, PackageItemModel packageItemModel)
        {
            this._cartBusiness = cartBusiness;
            this._packageBusiness = packageBusiness;
            // Each of these four keys must already exist, since the indexer is used without a
            // ContainsKey check.
            this._username = Application.Current.Properties["CustomerName"].ToString();
            this._apiKey = Application.Current.Properties["apiKey"].ToString();
            this._customerId = Application.Current.Properties["customerId"].ToString();
            this._providerId = Application.Current.Properties["ProviderId"].ToString();
            this._packageItemModel = packageItemModel;
            // Must run before bgImage is touched, because InitializeComponent creates the named
            // XAML elements.
            this.InitializeComponent();
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                // The background image is optional and is set only when a session value for it
                // exists.
                bgImage.Source = (Application.Current.Properties)["backgroundImageSource"].ToString();
            }
        }
        protected override void OnAppearing()
        {
            // The loader is shown and hidden within this same synchronous method, so it only
            // covers the label binding.
            packageItemReviewLoader.IsVisible = true;
            packageItemReviewLoader.IsRunning = true;
            image.Source = _packageItemModel.ImageSource;
            packageName.Text = _packageItemModel.Name;
            details.Text = _packageItemModel.Details;
            details.IsVisible = !string.IsNullOrEmpty(_packageItemModel.Details);
            // "{0:C2}" gives a currency string with two decimals in the current culture, for
            // example 25 becomes "$25.00" under en-US.
            price.Text = string.Format("{0:C2}", _packageItemModel.Price);
            expiration.Text = _packageItemModel.Expiration;
            // SelectedLocationModel is dereferenced with no null check, so a location must already
            // be chosen.
            location.Text = _packageItemModel.SelectedLocationModel.LocationName;
            if (_packageItemModel.SelectedPaymentModel != null)
            {
                payment.Text = _packageItemModel.SelectedPaymentModel.PaymentType;
            }
            else
            {
                payment.Text = "None";
            }
            // With no selected members, the members label keeps whatever text it already has.
            if (_packageItemModel.SelectedPersonModel != null && _packageItemModel.SelectedPersonModel.Count() > 0)
            {
                // Puts each name on its own line, so two members A and B become "A,\r\nB".
                var names = string.Join(",\r\n", _packageItemModel.SelectedPersonModel.Select(i => i.FullName));
                members.Text = names;
            }
            packageItemReviewLoader.IsVisible = false;
            packageItemReviewLoader.IsRunning = false;
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            if (_userTapped) return;
            var isSuccess = false;
            var message = string.Empty;
            CartModel cartModel = new CartModel();
            if (_packageItemModel != null)
            {
                if (_packageItemModel.Id > 0)
                {
                    _userTapped = true;
                    // The frame is turned off before saving and gets its disabled colours, so the
                    // button looks and acts inactive while saves are pending.
                    if (Buttonframe.IsEnabled)
                    {
                        Buttonframe.IsEnabled = false;
                        // Both resources must hold Color values, because the casts below unbox
                        // them directly.
                        Application.Current.Resources.TryGetValue("DisabledButtonColor", out object disableColor);
                        Application.Current.Resources.TryGetValue("DisabledButtonTextColor", out object disabledtxtColor);
                        Buttonframe.BackgroundColor = (Color)disableColor;
                        addtoCart.BackgroundColor = (Color)disableColor;
                        addtoCart.TextColor = (Color)disabledtxtColor;
                        cartModel.Id = 0;
                        // The customer and provider ids are parsed again here, and int.Parse
                        // throws if either stored value is not numeric.
                        cartModel.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                        cartModel.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                        cartModel.ItemName = _packageItemModel.Name;
                        cartModel.ItemType = "package";
                        cartModel.ItemId = _packageItemModel.Id;
                        // The price goes through its string form to become a double.
                        cartModel.Price = double.Parse(_packageItemModel.Price.ToString());
                        cartModel.DeliveryPrice = 0;
                        cartModel.Quantity = 1;
                        cartModel.IsPackage = true;
                        cartModel.ImageName = _packageItemModel.Image;
                        cartModel.PaymentOption = _packageItemModel.PaymentOptionType.ToString();
                        cartModel.PackagePaymentOptionModel = _packageItemModel.SelectedPaymentModel;
                        cartModel.PackageItemList = _packageItemModel.AssociatedItemList;
                        // The same cartModel is reused for every member, and only MemberId changes
                        // between saves. With no members, no save happens, isSuccess stays false
                        // and message stays empty, so no popup appears.
                        if (_packageItemModel.SelectedPersonModel != null)
                        {
                            if (_packageItemModel.SelectedPersonModel.Count() > 0)
                            {
                                foreach (var item in _packageItemModel.SelectedPersonModel.ToList())
                                {
                                    cartModel.MemberId = item.Id;
                                    var res = await _cartBusiness.SavetoCart(_username, _apiKey, cartModel);
                                    message = res.message;
                                    // If members A and B are saved and A returns "CART ADDED" but
                                    // B does not, the loop stops with isSuccess still true. The
                                    // success popup then shows while message holds B's reply.
                                    if (res.message.Trim().ToUpper() == "CART ADDED")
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
                        // The failure checks run in this order: DUPLICATE, then PAYMENT, then the
                        // Groupon text. A message that matches none of them shows nothing.
                        if (isSuccess)
                        {
                            ShowCheckOutPopup();
                            // ShowCheckOutPopup is async void, so this flag is stored as the
                            // string "True" as soon as the popup push starts, not when it
                            // finishes.
                            Application.Current.Properties["IsCountDownTimerStart"] = "True";
                        }
                        else if (message.ToUpper().Contains("DUPLICATE"))
                        {
                            var popupPage = new AlertPopup("A", "Same record already there in cart for same package.", false, 140, 100);
                            popupPage.Show();
                        }
                        else if (message.ToUpper().Contains("PAYMENT"))
                        {
                            var popupPage = new AlertPopup("A", "You cannot have two different payment types (Full, Installment or Recurring) in the same cart for checkout.", false, 140, 100);
                            popupPage.Show();
                        }
                        else if (message.ToUpper().Contains("GROUPON SERVICE ITEM CANNOT BE ADDED TO CART"))
                        {
                            var popupPage = new AlertPopup("A", "Groupon Service item can't be added to cart.", false, 140, 100);
                            popupPage.Show();
                        }
                    }
                    // The guard is cleared on every path that set it, including when a save ended
                    // in an error message.
                    _userTapped = false;
                }
            }
        }

        private async void ShowCheckOutPopup()
        {
            // The popup title uses the word "Package" unless a "PackageName" session value
            // replaces it.
            string PackageOrServiceName = "Package";
            if (Application.Current.Properties.ContainsKey("PackageName"))
            {
                PackageOrServiceName = Application.Current.Properties["PackageName"].ToString();
            }
            var checkOutSuccessPopup = new CheckoutsuccessPopup(PackageOrServiceName, _packageItemModel.Name);
            // The handler is attached before the push, so the popup's result always reaches
            // CallbackCheckOutMethod.
            checkOutSuccessPopup.CallbackEvent += (sender, isPopupdone) =>
            {
                CallbackCheckOutMethod(sender, isPopupdone);
            };
            await PopupNavigation.Instance.PushAsync(checkOutSuccessPopup, true);
        }

        /// <summary>
        /// Only a finished popup with _isContinueShopping set leads to the feature list. Every
        /// other outcome opens the cart.
        /// </summary>
        private async void CallbackCheckOutMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone)
            {
                if (((CheckoutsuccessPopup)sender)._isContinueShopping)
                {
                    await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false));
                }
                else
                {
                    await Navigation.PushAsync(new CartPage(
                                               App.Resolve<ICartBusiness>(), null));
                }
            }
            else
            {
                await Navigation.PushAsync(new CartPage(
                                               App.Resolve<ICartBusiness>(), null));
            }
        }

        /// <summary>
        /// The toolbar item opens the cart straight away, without adding anything.
        /// </summary>
        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CartPage(
                                               App.Resolve<ICartBusiness>(), null));
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // Returning true marks the back press as handled, so the hardware back button does not
            // leave this page.
            return true;
        }
    }
}
