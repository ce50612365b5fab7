/*
 * Shows an order summary, then places the order when the pay button is tapped. The constructor
 * reads the customer's credentials and provider id from the application's stored properties.
 * OnAppearing fills the pickup, shipping, billing, card and total sections from the checkout
 * details model. Button_Clicked locks the button and builds a completeOrder request from those
 * credentials, the device's IPv4 address, any coupon and the card or gateway data. It sends the
 * request through the cart business and shows either an error or a success popup. Closing the
 * success popup calls CallbackMethod, which navigates to the next page.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using BaseXamarinApp.Views.Appointment;

namespace BaseXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPage : ContentPage
    {
        #region Declarations
        readonly ICheckoutBusiness _checkoutBusiness;
        readonly ICartBusiness _cartBusiness;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        /// <summary>
        /// May be null, since the constructor parameter defaults to null; OnAppearing then shows a
        /// zero total and hides nothing.
        /// </summary>
        CheckoutDetailsModel _checkoutDetailsModel;
        #endregion

        #region Constructor
        public ConfirmPage(ICheckoutBusiness checkoutBusiness, ICartBusiness cartBusiness, CheckoutDetailsModel checkoutDetailsModel = null)
        {
            this._checkoutBusiness = checkoutBusiness;
            this._cartBusiness = cartBusiness;
            _checkoutDetailsModel= checkoutDetailsModel;
            // The four keys read here must already be in Application.Current.Properties, because
            // the dictionary indexer throws for a missing key; only the background image key is
            // checked first.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            InitializeComponent();

            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }
        #endregion
        #region Page Events
        protected override void OnAppearing()
        {
            // Runs on every appearance, so each section is shown or hidden again from the current
            // model; a section whose details are null is hidden rather than left with old text.
            if (_checkoutDetailsModel != null)
            {

                if (_checkoutDetailsModel.PickupAddressDetails != null)
                {
                    stkpickup.IsVisible = true;
                    pickupAddress.Text = _checkoutDetailsModel.PickupAddressDetails.PickupAddress;
                }
                else
                {
                    stkpickup.IsVisible = false;                    
                }

                if (_checkoutDetailsModel.ShippingAddressDetails != null)
                {
                    shipping.IsVisible = true;
                    shippingAddress.Text = _checkoutDetailsModel.ShippingAddressDetails.Address;
                }
                else
                {
                    shipping.IsVisible = false;
                }
                if (_checkoutDetailsModel.BillingAddressDetails != null)
                {
                    billing.IsVisible = true;
                    billingAddress.Text = _checkoutDetailsModel.BillingAddressDetails.Address;
                }
                else
                {
                    billing.IsVisible = false;
                }
                if (_checkoutDetailsModel.CardDetails != null)
                {
                    paymentCard.IsVisible = true;
                    // The label shows the card type and the last four digits; for "Visa" and a
                    // 16-digit number the substring starts at index 12, giving "Visa Card ending
                    // With 1111" for a number ending in 1111.
                    cardLast4digits.Text = _checkoutDetailsModel.CardDetails.CardType + " Card ending With " + _checkoutDetailsModel.CardDetails.CardNumber.Substring(_checkoutDetailsModel.CardDetails.CardNumber.Length - 4, 4);
                }
                else
                {
                    paymentCard.IsVisible = false;
                }
                // C2 formats with the current culture's currency symbol and two decimals, so 12.5
                // shows as $12.50 under en-US.
                lblTotal.Text = String.Format("{0:C2}", _checkoutDetailsModel.CartTotal);
            }
            else
            {
                lblTotal.Text = String.Format("{0:C2}", 0);
            }
        }
        #endregion 
        #region helping Methods
        /// <summary>
        /// Returns the device's IPv4 address as text, or null on platforms other than Android and
        /// iOS. On Android it takes the first IPv4 entry resolved for the host name, or null if
        /// there is none. On iOS it reads the first IPv4 unicast address of the interface named
        /// en0. First throws if either is missing, and since this is called inside Button_Clicked's
        /// try block, that sends the handler to its catch.
        /// </summary>
        private string GetIPAddress()
        {
            if (Device.RuntimePlatform == "Android")
            {
                return (Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(ip => ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork))?.ToString();

            }
            else if (Device.RuntimePlatform == "iOS")
            {

                return (NetworkInterface.GetAllNetworkInterfaces().Where(x => x.Name.Equals("en0")).First().GetIPProperties().UnicastAddresses.Where(x => x.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).First().Address).ToString();
            }
            else { return null; }
        }
        private async void Button_Clicked(object sender, EventArgs e)
        {
            bool isSuccess = false;
            // The enabled colours are captured before the button is greyed out so the catch block
            // can put them back.
            var enabledFrameColor = Buttonframe.BackgroundColor;
            var enabledPayColor = btnPay.BackgroundColor;
            var enabledPayTextColor = btnPay.TextColor;
            try
            {
                string invoicenumber = "";
                // The enabled flag doubles as a re-entry guard: a second tap while the order is
                // being placed does nothing. The button is re-enabled only when an exception
                // ends the handler before an order id is received.
                if (Buttonframe.IsEnabled == true)
                {
                    Buttonframe.IsEnabled = false;
                    Application.Current.Resources.TryGetValue("DisabledButtonColor", out var disabledButtonColor);
                    Application.Current.Resources.TryGetValue("DisabledButtonTextColor", out var disabledButtonTextColor);
                    Buttonframe.BackgroundColor = (Color)disabledButtonColor;
                    btnPay.BackgroundColor = (Color)disabledButtonColor;
                    btnPay.TextColor = (Color)disabledButtonTextColor;
                    var ipAddress = GetIPAddress();
                    var model = new CheckoutModel();
                    model.requestType = "completeOrder";
                    model.apiUsername = _username;
                    model.apiKey = _apiKey;
                    model.customerId = _customerId;
                    model.providerId = _providerId;
                    // A null address from GetIPAddress is sent as an empty string, not omitted.
                    model.deviceipaddress = ipAddress != null ? ipAddress.ToString() : "";
                    model.payLater = "0";
                    var code = new CouponCodes();
                    // This dereferences _checkoutDetailsModel before the null check that follows,
                    // so a page built without a details model throws here and the catch reports
                    // it.
                    if (_checkoutDetailsModel.couponCodes != null)
                    {
                        code.code = _checkoutDetailsModel.couponCodes.code;
                        code.type = _checkoutDetailsModel.couponCodes.type;
                        code.discountamt = _checkoutDetailsModel.couponCodes.discountamt;
                        model.couponcodes = code;
                    }
                    var card = new CheckoutCardDetails();
                    // When the gateway is "No Result", no card data is collected: empty card
                    // fields, existing card id "0" and saveCard "0" are sent with the total and
                    // the billing address id.
                    if (_checkoutDetailsModel != null)
                    {
                        if (_checkoutDetailsModel.GateWayModel.GateWay == "No Result")
                        {
                            card.gateway = _checkoutDetailsModel.GateWayModel.GateWay;
                            // The invariant culture keeps the decimal point fixed, so a total of
                            // 12.5 is sent as "12.5" even on a device whose culture uses a comma.
                            card.amount = _checkoutDetailsModel.CartTotal.ToString(CultureInfo.InvariantCulture);

                            card.selectedBillingAddress = _checkoutDetailsModel.BillingAddressDetails.AddressId.ToString();
                            card.exitingcardid = "0";
                            card.cardholdername = "";
                            card.cardnumber = "";
                            card.expiryYear = "";
                            card.expiryMonth = "";
                            card.cvv = "";
                            card.saveCard = "0";
                        }
                        else
                        {
                            // With other gateways and no card details, the card object keeps its
                            // default field values and is still attached to the request.
                            if (_checkoutDetailsModel.CardDetails != null)
                            {
                                card.gateway = _checkoutDetailsModel.CardDetails.Gateway;
                            card.amount = _checkoutDetailsModel.CartTotal.ToString(CultureInfo.InvariantCulture);

                            card.selectedBillingAddress = _checkoutDetailsModel.BillingAddressDetails.AddressId.ToString();
                                // A missing or "0" card id means a newly entered card, so the full
                                // number, expiry, CVV and save flag are sent; any other id sends
                                // only that saved card's id.
                                if (String.IsNullOrEmpty(_checkoutDetailsModel.CardDetails.CardId) || _checkoutDetailsModel.CardDetails.CardId == "0")
                                {
                                    card.exitingcardid = "0";

                                    card.cardholdername = _checkoutDetailsModel.CardDetails.HolderName;
                                    card.cardnumber = _checkoutDetailsModel.CardDetails.CardNumber;
                                    card.expiryYear = _checkoutDetailsModel.CardDetails.ExpiryYear;
                                    card.expiryMonth = _checkoutDetailsModel.CardDetails.ExpiryMonth;
                                    card.cvv = _checkoutDetailsModel.CardDetails.CVV;
                                    // The boolean is sent as the string "1" or "0", like payLater
                                    // and the other flags in this request.
                                    card.saveCard = _checkoutDetailsModel.CardDetails.SaveCard ? "1" : "0";
                                }
                                else
                                {
                                    card.exitingcardid = _checkoutDetailsModel.CardDetails.CardId;
                                }
                            }
                        }
                        model.carddetails = card;

                        var jsonData = JsonConvert.SerializeObject(model);
                        // A null or empty order id leaves isSuccess false, so the handler ends
                        // with no popup and the button still disabled.
                        var orderId = await _cartBusiness.CartCheckout(jsonData);
                        if (!string.IsNullOrEmpty(orderId))
                        {
                            invoicenumber = orderId;
                            isSuccess = true;
                        }
                    }
                    if (isSuccess)
                    {
                        // An order id of "0" is treated as a declined card: the profile-not-found
                        // alert is shown and the success path is skipped.
                        if (invoicenumber == "0")
                        {
                            var popup = new AlertPopup("A", "Transaction was not completed because of the following error. Error Message: Profile not found." + "Please use a different card.", false, 140, 100);
                            popup.Show();
                        }
                        else
                        {
                            // Each booked appointment slot is added to the device calendar on the
                            // main thread through the platform dependency service. The duration
                            // comes from the static AppointmentListPage instance, so that page
                            // must have been created earlier. The foreach variable is fresh per
                            // iteration, so each queued lambda uses its own slot.
                            if (_checkoutDetailsModel.AppointmentSlotsForCalenderEvent != null && _checkoutDetailsModel.AppointmentSlotsForCalenderEvent.Any())
                            {
                                foreach (var slotItem in _checkoutDetailsModel.AppointmentSlotsForCalenderEvent)
                                {
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        DependencyService.Get<CalendarEventsAddInterface>()
                                            .calendarEventsAdd(0, slotItem.ItemName, slotItem.Slot, AppointmentListPage
                                                .objAppointmentListPage.serviceDuration);
                                        // The eventID subscription has an empty handler, so
                                        // messages sent on it cause no action here.
                                        MessagingCenter.Subscribe<object>(this, "eventID", args =>
                                        {
                                        });
                                    });
                                }
                            }
                            var popup = new PaymentSuccessPopup(invoicenumber, false);
                            // The popup's callback is forwarded to CallbackMethod, which navigates
                            // away only when the popup reports that it is done.
                            popup.CallbackEvent += (object popupSender, bool isPopupdone) =>
                            {
                                CallbackMethod(popupSender, isPopupdone);
                            };
                            popup.Show();
                            // The popup is both shown and pushed onto the popup navigation stack.
                            await PopupNavigation.Instance.PushAsync(popup);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // A failure before an order id is received is reported to the user and the
                // button is enabled again; later failures are not reported.
                _ = ex.Message;
                // Once isSuccess is set the order exists on the server, so a later failure leaves
                // the button disabled and a second tap cannot submit the same order again.
                if (!isSuccess)
                {
                    Buttonframe.IsEnabled = true;
                    Buttonframe.BackgroundColor = enabledFrameColor;
                    btnPay.BackgroundColor = enabledPayColor;
                    btnPay.TextColor = enabledPayTextColor;
                    var errorPopup = new AlertPopup("A", "Your order could not be placed. Please try again.", false, 140, 100);
                    errorPopup.Show();
                }
            }
        }
        /// <summary>
        /// Runs when the success popup closes. It acts only when isPopupdone is true, and it pushes
        /// a new page resolved from the app's container instead of returning to an existing one.
        /// </summary>
        private async void CallbackMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone)
            {
                // Only the provider id 2669 goes to the appointment list; every other provider
                // goes to the feature list.
                if (_providerId == "2669")
                {
                    await Navigation.PushAsync(new AppointmentListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>()));
                }
                else
                {
                    await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false));
                }

            }
        }
        #endregion  
    }
}
