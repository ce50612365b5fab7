/*
 * Reviews a chosen membership item and adds it to the cart. The constructor reads the customer
 * name, API key, customer id and provider id from Application.Current.Properties and keeps the
 * item model. OnAppearing copies the model's fields into the page's controls. Tapping the add
 * button saves one CartModel per selected member through the cart business and stops at the first
 * reply other than "CART ADDED". If any save succeeds, a checkout popup opens and its callback
 * picks the next page; otherwise an alert is chosen from the reply text, and the handler then
 * pushes the cart page.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Membership
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembershipReviewPage : ContentPage
    {
        private readonly ICartBusiness _cartBusiness;
        private readonly IMembershipBusiness _membershipBusiness;
        /// <summary>
        /// These values are filled in the constructor; the Properties indexer throws
        /// KeyNotFoundException if any of the four keys is absent.
        /// </summary>
        public string _username, _apiKey, _customerId;
        public MembershipItemModel _membershipItemModel;
        public string _providerId;
        /// <summary>
        /// Set while the save loop is awaiting and cleared after it, so taps that arrive during
        /// that time return at once.
        /// </summary>
        private bool _userTapped;


        /// <summary>
        /// Sets no fields and does not load the XAML, while the other members use fields and
        /// controls that the constructor below prepares.
        /// </summary>
        public MembershipReviewPage()
        {

        }
        public MembershipReviewPage(ICartBusiness cartBusiness, IMembershipBusiness membershipBusiness, MembershipItemModel membershipItemModel)
        {
            _cartBusiness = cartBusiness;
            _membershipBusiness = membershipBusiness;
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _membershipItemModel = membershipItemModel;

            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            membershipItemReviewLoader.IsVisible = true;
            membershipItemReviewLoader.IsRunning = true;

            image.Source = _membershipItemModel.ImageSource;
            membershipName.Text = _membershipItemModel.Name;
            details.Text = _membershipItemModel.Details;
            details.IsVisible = !string.IsNullOrEmpty(_membershipItemModel.Details);
            // C2 formats as currency with two decimals in the current culture, e.g. 25 becomes
            // "$25.00" under en-US.
            price.Text = $"{_membershipItemModel.Price:C2}";
            expiration.Text = _membershipItemModel.Expiration;
            // SelectedLocationModel is read without a null check, unlike SelectedPersonModel
            // below.
            location.Text = _membershipItemModel.SelectedLocationModel.LocationName;
            // The payment label is set to "None" whatever PaymentOptionType holds.
            payment.Text = "None";
            if (_membershipItemModel.SelectedPersonModel != null && _membershipItemModel.SelectedPersonModel.Count() > 0)
            {
                // Comma plus CRLF puts each member on its own line, e.g. "Ann,\r\nBob".
                string members_List = string.Join(",\r\n", _membershipItemModel.SelectedPersonModel.Select(i => i.FullName));
                members.Text = members_List;
            }
            membershipItemReviewLoader.IsVisible = false;
            membershipItemReviewLoader.IsRunning = false;
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            // Ignores further taps while an add is in progress, so one tap adds the membership
            // (one cart entry per selected member) only once.
            if (_userTapped)
            {
                return;
            }
            bool iscart = false;
            string result = string.Empty;
            CartModel cart = new CartModel();
            // With no model or an Id of 0 or less, nothing is saved and only the cart page push at
            // the end runs.
            if (_membershipItemModel != null && _membershipItemModel.Id > 0 && Buttonframe.IsEnabled)
            {
                _userTapped = true;
                Buttonframe.IsEnabled = false;
                // The return values are not checked, so a missing resource leaves null and the
                // Color cast below throws.
                App.Current.Resources.TryGetValue("DisabledButtonColor", out object backcolor);
                App.Current.Resources.TryGetValue("DisabledButtonTextColor", out object textcolor);
                Buttonframe.BackgroundColor = (Color)backcolor;
                addtoCart.BackgroundColor = (Color)backcolor;
                addtoCart.TextColor = (Color)textcolor;

                cart.Id = 0;
                // int.Parse throws FormatException if the stored id is not numeric.
                cart.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                cart.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                cart.ItemName = _membershipItemModel.Name;
                cart.ItemType = "membership";
                cart.ItemId = _membershipItemModel.Id;
                // The price round-trips through ToString and double.Parse, both in the current
                // culture.
                cart.Price = double.Parse(_membershipItemModel.Price.ToString());
                cart.DeliveryPrice = 0;
                cart.Quantity = 1;
                cart.IsMembership = true;
                cart.ImageName = _membershipItemModel.Image;
                cart.PaymentOption = _membershipItemModel.PaymentOptionType.ToString();
                if (_membershipItemModel.SelectedPersonModel != null && _membershipItemModel.SelectedPersonModel.Count() > 0)
                {
                    // The same CartModel is reused and only MemberId changes, so each member gets
                    // one save with otherwise identical fields.
                    foreach (var item in _membershipItemModel.SelectedPersonModel.ToList())
                    {
                        cart.MemberId = item.Id;
                        result = (await _cartBusiness.SavetoCart(_username, _apiKey, cart)).message;
                        // The check trims and ignores case, so " cart added " counts as success.
                        // Once one member is saved, a later failure still leaves iscart true and
                        // its message is not shown.
                        if (result.Trim().ToUpper() != "CART ADDED")
                        {
                            break;
                        }
                        else { iscart = true; }
                    }
                }

                // With no selected members, iscart stays false and result stays empty, so none of
                // the alert branches below match.
                if (iscart)
                {
                    ShowCheckOutPopup();
                    Application.Current.Properties["IsCountDownTimerStart"] = "True";
                }
                else
                {
                    // The checks run in order, so a reply containing both DUPLICATE and PAYMENT
                    // shows only the duplicate alert.
                    if (result.ToUpper().Contains("DUPLICATE"))
                    {
                        AlertPopup popup = new AlertPopup("A", "Same record already there in cart for same membership.", false, 140, 100);
                        popup.Show();
                    }
                    else if (result.ToUpper().Contains("PAYMENT"))
                    {
                        AlertPopup popup = new AlertPopup("A", "You cannot have two different payment types (Full, Installment or Recurring) in the same cart for checkout.", false, 140, 100);
                        popup.Show();
                    }
                    else if (result.ToUpper().Contains("GROUPON SERVICE ITEM CANNOT BE ADDED TO CART"))
                    {
                        AlertPopup popup = new AlertPopup("A", "Groupon Service item can't be added to cart.", false, 140, 100);
                        popup.Show();
                    }
                }
                _userTapped = false;
            }
            // ShowCheckOutPopup returns at its first await, so this push starts without waiting
            // for the popup's choice.
            await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>(), null));
        }

        private async void ShowCheckOutPopup()
        {
            string membershipName = "Membership";
            // Falls back to "Membership" when the key is absent.
            if (Application.Current.Properties.ContainsKey("MembershipName"))
            {
                membershipName = Application.Current.Properties["MembershipName"].ToString();
            }
            CheckoutsuccessPopup popup = new CheckoutsuccessPopup(membershipName, _membershipItemModel.Name);
            // The popup itself is passed as sender so the callback can read its continue-shopping
            // flag.
            popup.CallbackEvent += (sender, isPopupdone) =>
            {
                CallbackCheckOutMethod(sender, isPopupdone);
            };
            await PopupNavigation.Instance.PushAsync(popup);
        }

        private async void CallbackCheckOutMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone)
            {
                // Only continue-shopping leads to the feature list; a done popup without it, and a
                // popup not done, both lead to the cart page.
                if (((CheckoutsuccessPopup)sender)._isContinueShopping)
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

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>(), null));
        }
        /// <summary>
        /// Returning true marks the back press as handled, so the page is not popped by it.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            return true;
        }
    }
}
