/*
 * Lets a customer personalise a gift card (recipient name, recipient email and greeting) and add
 * it to the cart through ICartBusiness.SavetoCart. The constructor reads session values from
 * Application.Current.Properties and theme colours from application resources, and OnAppearing
 * fills in the card details from the model. AddtoCart_Clicked builds a CartModel and saves it. On
 * success it opens a checkout popup whose callback pushes either the feature list or the cart
 * page; on failure it shows an alert chosen by matching text in the response message. The toggle
 * handlers swap paired add/check buttons, recolour frames and set the email and print flags, and
 * after a successful add the hardware back button is consumed.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using BaseXamarinApp.Common;

namespace BaseXamarinApp.Views.GiftCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiftCardListItemPage : ContentPage
    {
        /// <summary>
        /// Used only by AddtoCart_Clicked to save the built CartModel.
        /// </summary>
        readonly ICartBusiness _cartBusiness;
        GiftCardItemModel _giftCardItemModel;
        /// <summary>
        /// Copied once from application properties. Only username and apiKey are used on this page,
        /// as the SavetoCart arguments; AddtoCart_Clicked re-reads customerId and ProviderId from
        /// the properties rather than using these fields.
        /// </summary>
        public string _username, _apiKey, _customerId, _providerId;
        /// <summary>
        /// Set and cleared by the email and print toggle handlers; neither flag is read within this
        /// page.
        /// </summary>
        public bool _giftCardinEmail;
        public bool _giftCardPrint;
        /// <summary>
        /// Re-entry guard. It is set before the save is awaited, so taps that arrive while the
        /// request is running return immediately.
        /// </summary>
        bool _userTapped = false;
        /// <summary>
        /// Becomes true only after a cart add succeeds. From then on OnBackButtonPressed consumes
        /// back presses.
        /// </summary>
        private bool backButton;
        public GiftCardListItemPage(ICartBusiness cartBusiness, GiftCardItemModel giftCardItemModel)
        {
            _cartBusiness = cartBusiness;
            _giftCardItemModel = giftCardItemModel;
            // The Properties indexer throws KeyNotFoundException for an absent key, so all four
            // keys must be set before this page is constructed.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _giftCardinEmail = false;
            _giftCardPrint = false;
            // The controls named below exist only after InitializeComponent, so styling must
            // follow it.
            InitializeComponent();

            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }

            // TryGetValue leaves the out value null if the key is missing, and casting null to
            // Color throws, so both theme keys must be defined.
            Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out var color);
            Application.Current.Resources.TryGetValue("PageThemeSecondaryButtonTextColor", out var textColour);

            myframe.BackgroundColor = (Color)color;
            lblgiftcardasemail.TextColor = (Color)textColour;
        }
        protected override void OnAppearing()
        {

            // Runs on every appearance, so the labels and image are refreshed from the model each
            // time the page is shown.
            giftCardName.Text = _giftCardItemModel.Name;
            fromText.Text = _giftCardItemModel.FullName;
            image.Source = _giftCardItemModel.ImageSource;

        }
        async void AddtoCart_Clicked(object sender, EventArgs e)
        {
            if (_userTapped)
            {
                return;
            }
            bool result = false;
            string responseResult = string.Empty;
            CartModel cartModel = new CartModel();
            // Only a model with a positive Id is submitted. The IsEnabled check also blocks
            // resubmission, because the button is disabled below and never re-enabled here.
            if (_giftCardItemModel != null && _giftCardItemModel.Id > 0 && Buttonframe.IsEnabled)
            {
                _userTapped = true;
                Buttonframe.IsEnabled = false;
                Application.Current.Resources.TryGetValue("DisabledButtonColor", out var disabledButtonColour);
                Application.Current.Resources.TryGetValue("DisabledButtonTextColor", out var disabledButtonTextColour);
                Buttonframe.BackgroundColor = (Color)disabledButtonColour;
                addtoCart.BackgroundColor = (Color)disabledButtonColour;
                addtoCart.TextColor = (Color)disabledButtonTextColour;
                cartModel.Id = 0;
                // int.Parse throws FormatException if the stored value is not an integer string.
                cartModel.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                cartModel.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                cartModel.ItemName = _giftCardItemModel.Name;
                cartModel.ItemType = "giftCard";
                cartModel.ItemId = _giftCardItemModel.Id;
                // Amount is converted through its string form. double.Parse uses the current
                // culture, so the decimal separator must match it.
                cartModel.Price = double.Parse(_giftCardItemModel.Amount.ToString());
                cartModel.DeliveryPrice = 0;
                cartModel.Quantity = 1;
                cartModel.IsGiftCard = true;
                cartModel.ImageName = _giftCardItemModel.Image;
                // Recipient fields are sent exactly as typed and may be empty if nothing was
                // entered.
                cartModel.GiftCardGreetingMessage = greetingMsg.Text;
                cartModel.GiftCardToName = toText.Text;
                cartModel.GiftCardToEmail = toEmail.Text;
                cartModel.MemberId = 0;
                var saveCartResponse = await _cartBusiness.SavetoCart(_username, _apiKey, cartModel);
                responseResult = saveCartResponse.message;
                // Success requires the whole message, trimmed and upper-cased, to equal "CART
                // ADDED"; for example " Cart added " counts as success, while "Cart added twice"
                // does not.
                if (saveCartResponse.message.Trim().ToUpper() != "CART ADDED")
                {
                    result = false;
                }
                else
                {
                    result = true;
                }

                if (result)
                {
                    ShowCheckOutPopup();
                    // Stored as the string "True", not a bool.
                    Application.Current.Properties["IsCountDownTimerStart"] = "True";
                    backButton = true;

                }
                else
                {

                    // Failures are matched by substring in this order, so a message containing
                    // both DUPLICATE and PAYMENT shows the duplicate alert. A message that matches
                    // none of the branches shows nothing.
                    if (responseResult.ToUpper().Contains("DUPLICATE"))
                    {
                        var checkoutPopup = new AlertPopup("A", "Same record already there in cart for same gift card.", false, 140, 100);
                        checkoutPopup.Show();
                    }
                    else if (responseResult.ToUpper().Contains("PAYMENT"))
                    {
                        var checkoutPopup = new AlertPopup("A", "You cannot have two different payment types (Full, Installment or Recurring) in the same cart for checkout.", false, 140, 100);
                        checkoutPopup.Show();


                    }
                    else if (responseResult.ToUpper().Contains("GROUPON SERVICE ITEM CANNOT BE ADDED TO CART"))
                    {
                        var checkoutPopup = new AlertPopup("A", "Groupon Service item can't be added to cart.", false, 140, 100);
                        checkoutPopup.Show();
                    }


                }

                // Only the tap guard is cleared. The button stays disabled and greyed after either
                // outcome, so the IsEnabled check above blocks further adds from this page
                // instance.
                _userTapped = false;

            }
        }
        private async void ShowCheckOutPopup()
        {
            // Used as the popup's item label when no "GiftcardName" property has been stored.
            string itemName = "Giftcard";
            if (Application.Current.Properties.ContainsKey("GiftcardName"))
            {
                itemName = Application.Current.Properties["GiftcardName"].ToString();
            }
            var checkoutPopup = new CheckoutsuccessPopup(itemName, _giftCardItemModel.Name);
            // Forwards the popup's result to CallbackCheckOutMethod, which decides the next page.
            checkoutPopup.CallbackEvent += (sender, isPopupdone) => { CallbackCheckOutMethod(sender, isPopupdone); };
            await PopupNavigation.Instance.PushAsync(checkoutPopup, true);
        }

        private async void CallbackCheckOutMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone)
            {
                // The sender is cast to CheckoutsuccessPopup, so the event must be raised with the
                // popup itself as the sender.
                if (((CheckoutsuccessPopup)(sender))._isContinueShopping)
                {
                    await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false));
                }
                else
                {
                    // When the popup is completed without choosing continue shopping, the cart
                    // page is opened.
                    await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>(), null));

                }
            }
            else
            {
                // When the popup is not completed, the cart page is opened as well.
                await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>(), null));
            }
        }
        /// <summary>
        /// Checkbox form of the self-purchase choice: when checked, the recipient name and email
        /// are copied from the model; when unchecked, both fields are cleared.
        /// </summary>
        private void CheckBoxPruchaseForSelf_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked)
            {
                toText.Text = _giftCardItemModel.FullName;
                toEmail.Text = _giftCardItemModel.Email;
            }
            else
            {
                toText.Text = "";
                toEmail.Text = "";
            }
        }
        /// <summary>
        /// Deselects purchase-for-self: it clears the recipient fields, swaps back to the add
        /// button and restores the unselected white and black look.
        /// </summary>
        private void checkBtnself_Clicked(object sender, EventArgs e)
        {
            toText.Text = "";
            toEmail.Text = "";
            addBtnself.IsVisible = true;
            checkBtnself.IsVisible = false;
            selfFrame.BackgroundColor = Color.White;
            lblpurchaseSelf.TextColor = Color.Black;
        }
        /// <summary>
        /// Selects purchase-for-self: it fills the recipient from the model's FullName and Email
        /// and applies the theme colours, which the resource keys must supply as in the
        /// constructor.
        /// </summary>
        private void addBtnself_Clicked(object sender, EventArgs e)
        {
            toText.Text = _giftCardItemModel.FullName;
            toEmail.Text = _giftCardItemModel.Email;
            addBtnself.IsVisible = false;
            checkBtnself.IsVisible = true;
            Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out var color);
            Application.Current.Resources.TryGetValue("PageThemeSecondaryButtonTextColor", out var textColour);

            selfFrame.BackgroundColor = (Color)color;
            lblpurchaseSelf.TextColor = (Color)textColour;
        }
        /// <summary>
        /// Choosing email delivery clears the print flag. Only the email option's buttons and
        /// colours are changed here.
        /// </summary>
        private void addBtnemail_Clicked(object sender, EventArgs e)
        {
            _giftCardinEmail = true;
            _giftCardPrint = false;
            checkBtnemail.IsVisible = true;
            addBtnemail.IsVisible = false;

            Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out var color);
            Application.Current.Resources.TryGetValue("PageThemeSecondaryButtonTextColor", out var textColour);

            myframe.BackgroundColor = (Color)color;
            lblgiftcardasemail.TextColor = (Color)textColour;

        }

        /// <summary>
        /// Deselecting email clears only the email flag and restores the unselected look.
        /// </summary>
        private void checkBtnemail_Clicked(object sender, EventArgs e)
        {
            _giftCardinEmail = false;
            checkBtnemail.IsVisible = false;
            addBtnemail.IsVisible = true;
            myframe.BackgroundColor = Color.White;
            lblgiftcardasemail.TextColor = Color.Black;
        }

        /// <summary>
        /// Choosing print clears the email flag. Only the print option's buttons and colours are
        /// changed here.
        /// </summary>
        private void addBtnprint_Clicked(object sender, EventArgs e)
        {
            _giftCardinEmail = false;
            _giftCardPrint = true;
            checkBtnprint.IsVisible = true;
            addBtnprint.IsVisible = false;
            Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out var color);
            Application.Current.Resources.TryGetValue("PageThemeSecondaryButtonTextColor", out var textColour);

            giftframe.BackgroundColor = (Color)color;
            lblprintgiftcard.TextColor = (Color)textColour;
        }

        private void checkBtnprint_Clicked(object sender, EventArgs e)
        {
            _giftCardPrint = false;
            checkBtnprint.IsVisible = false;
            addBtnprint.IsVisible = true;
            giftframe.BackgroundColor = Color.White;
            lblprintgiftcard.TextColor = Color.Black;
        }
        /// <summary>
        /// The base result is ignored. Returning true after a successful add stops the default back
        /// navigation, and returning false lets it proceed.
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
