/*
 * Runs a checkout payment screen where the user either picks a saved card from a list or types a
 * new one, then either pays outstanding invoices directly or moves on to a confirmation page. The
 * constructor reads credentials from Application.Current.Properties and takes amount and gateway
 * from the checkout model. OnAppearing fills the amount and invoice text, fetches the gateway if
 * the model had none, and starts loading saved cards into _paymentCardList. Entry handlers parse
 * the typed card number and expiry into _cardNumber, _month and _year and clear any saved-card
 * selection, while the list handlers toggle IsSelected on saved cards. ButtonPay_Clicked uses a
 * selected saved card or asks Validate to build one from the entries, and stores the result on the
 * shared _checkoutDetailsModel before posting or navigating.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.Appointment;
using BaseXamarinApp.Views.Dashboard;
using BaseXamarinApp.Views.PopUp;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentPage : ContentPage
    {
        /// <summary>
        /// Service used for the gateway lookup, the saved-card list, the outstanding-payment post
        /// and the save-card post.
        /// </summary>
        readonly IPaymentBusiness _paymentBusiness;

        /// <summary>
        /// The constructor reads these by key from application properties, so each key must already
        /// be present; all four are sent with every request this page makes.
        /// </summary>
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        /// <summary>
        /// Saved cards for this customer; the IsSelected flag on an item marks the saved card the
        /// user chose.
        /// </summary>
        internal List<CardDetailsModel> _paymentCardList;

        /// <summary>
        /// Card that payment will use; null means nothing is chosen yet, which sends Validate into
        /// the new-card or prompting branches.
        /// </summary>
        CardDetailsModel _selectedCardDetailsModel;

        /// <summary>
        /// Both come from _gatewayModel; the full name is what gets copied into card details and
        /// save requests.
        /// </summary>
        private string _paymentgateway;
        private string _paymentgatewayShortForm;
        /// <summary>
        /// Captured from CartTotal in the constructor and written back into the checkout model just
        /// before paying.
        /// </summary>
        private double _amountToPay;
        /// <summary>
        /// Set only by txtExpiration_Unfocused, so they stay "0" and 0 until a five-character
        /// expiry has been parsed; the month is kept as text and padded to two digits when sent, so
        /// "3" becomes "03".
        /// </summary>
        private string _month = "0";
        private int _year;
        /// <summary>
        /// Digits-only card number produced by txtCardNo_Unfocused; the raw entry text is not what
        /// gets sent.
        /// </summary>
        string _cardNumber = "";
        CheckoutDetailsModel _checkoutDetailsModel;
        /// <summary>
        /// Copied as-is into both the new card model and the save-card request.
        /// </summary>
        public bool _saveCard;
        /// <summary>
        /// Taken from the checkout model; when that is null, OnAppearing fetches it from the
        /// service instead.
        /// </summary>
        GateWayModel _gatewayModel;
        /// <summary>
        /// checkoutDetailsModel is read straight away for CartTotal and GateWayModel, so callers
        /// must pass a non-null model despite the default.
        /// </summary>
        public PaymentPage(IPaymentBusiness paymentBusiness, CheckoutDetailsModel checkoutDetailsModel = null)
        {
            _paymentBusiness = paymentBusiness;
            _username = Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Xamarin.Forms.Application.Current.Properties["apiKey"].ToString();
            _customerId = Xamarin.Forms.Application.Current.Properties["customerId"].ToString();
            _providerId = Xamarin.Forms.Application.Current.Properties["ProviderId"].ToString();
            _amountToPay = checkoutDetailsModel.CartTotal;
            _checkoutDetailsModel = checkoutDetailsModel;
            _gatewayModel = checkoutDetailsModel.GateWayModel;
            InitializeComponent();
            // Typing in the expiry field jumps to CVV at five characters and clears any saved-card
            // selection.
            txtExpiration.TextChanged += TxtExpiration_TextChanged;
            // Each list cell comes from LoadDataTemplate on a template object that holds a
            // reference back to this page.
            SavedCardList.ItemTemplate = new DataTemplate(new CardCellTemplate { root = this }.LoadDataTemplate);
        }

        /// <summary>
        /// Runs every time the page is shown, so the saved-card list is reloaded on each appearance
        /// while the gateway is fetched only while it is still null.
        /// </summary>
        protected async override void OnAppearing()
        {
            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Xamarin.Forms.Application.Current.Properties["backgroundImageSource"].ToString();
            }

            // C2 formats as currency in the current culture with two decimals, e.g. 12.5 becomes
            // "$12.50" under en-US.
            payAmount.Text = String.Format("{0:C2}", _checkoutDetailsModel.CartTotal);

            // The invoice block is shown only when the checkout model carries outstanding invoice
            // text.
            if (!string.IsNullOrEmpty(_checkoutDetailsModel.OutStadningPaymentInvoicesList))
            {
                invociesDetails.Text = _checkoutDetailsModel.OutStadningPaymentInvoicesList;
                stackInvoice.IsVisible = true;
            }
            else
            {
                stackInvoice.IsVisible = false;

            }
            // If the fetch also returns null, _paymentgateway stays null and later code that calls
            // ToString on it cannot build a card.
            if (_gatewayModel == null)
            {
                _gatewayModel = await _paymentBusiness.GetPaymentGateway(_username, _apiKey);
            }
            if (_gatewayModel != null)
            {
                _paymentgateway = _gatewayModel.GateWay;
                _paymentgatewayShortForm = _gatewayModel.GateWayShortForm;
            }

            // Not awaited, since GetSaveCardsList is async void, so OnAppearing returns while
            // cards are still loading.
            GetSaveCardsList();

        }

        /// <summary>
        /// Shows a spinner, asks the service for cards with a customerId query fragment, binds the
        /// result and hides the saved-card section when nothing comes back.
        /// </summary>
        async void GetSaveCardsList()
        {
            savedCardListLoader.IsRunning = true;
            savedCardListLoader.IsVisible = true;

            var PaymentCardList = await _paymentBusiness.GetCustomerCardDetails(_username, _apiKey, "&customerId=" + _customerId);

            // _paymentCardList is first assigned here, after an await, so handlers that run before
            // the load finishes find it null.
            _paymentCardList = PaymentCardList.ToList();
            SavedCardList.ItemsSource = PaymentCardList;
            if (PaymentCardList.Count() == 0)
            {
                stackSavedCards.IsVisible = false;
                lblSavedCards.IsVisible = false;
            }
            else
            {
                // Height is fixed at 65 units per row, so three saved cards give a list 195 units
                // tall.
                SavedCardList.HeightRequest = 65 * _paymentCardList.Count;
                lblSavedCards.IsVisible = true;
                stackSavedCards.IsVisible = true;
            }

            savedCardListLoader.IsRunning = false;
            savedCardListLoader.IsVisible = false;

        }
        /// <summary>
        /// Typing a card number means a new card is being entered, so any saved-card choice is
        /// dropped.
        /// </summary>
        void TxtCardNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            _paymentCardList?.Where(w => w.IsSelected == true).ToList().ForEach(w => { w.IsSelected = false; });
            _selectedCardDetailsModel = null;
        }
        /// <summary>
        /// Strips every non-digit, so "4111 1111 1111 1111" yields 16 digits and moves focus to
        /// expiry; fewer than 15 digits warns and refocuses, and more than 16 does nothing here.
        /// </summary>
        void txtCardNo_Unfocused(object sender, FocusEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtCardNo.Text))
            {
                var entryDigits = new StringBuilder(Regex.Replace(txtCardNo.Text.ToString(), @"\D", ""));
                _cardNumber = entryDigits.ToString().Trim();

                int cardlength = entryDigits.Length;
                if (cardlength == 16 || cardlength == 15)
                {
                    txtExpiration.Focus();
                }
                else if (cardlength < 15)
                {
                    DisplayAlert("Warning", "Invalid Card Number", "OK");
                    txtCardNo.Focus();
                }
            }
        }
        /// <summary>
        /// Checks a finished MM/YY entry and moves focus to CVV only when month and year pass; each
        /// failure shows an alert and refocuses the expiry entry.
        /// </summary>
        void txtExpiration_Unfocused(object sender, FocusEventArgs e)
        {

            if (!string.IsNullOrEmpty(txtExpiration.Text))
            {
                // Only text that is exactly five characters after trimming is checked here; other
                // lengths are left to ValidateNewCardDetails.
                if (txtExpiration.Text.ToString().Trim().Length == (5))
                {
                    // This expects the 5-character text to be "MM/YY". Any other shape is
                    // reported as an invalid expiration.
                    string[] str = txtExpiration.Text.ToString().Split("/");
                    // NumberStyles.None rejects signs, spaces and separators inside each part, so
                    // "+1/27" fails.
                    if (str.Length != 2
                        || !Int32.TryParse(str[0].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out int monthValue)
                        || !Int32.TryParse(str[1].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out int yearValue))
                    {
                        DisplayAlert("Warning", "Invalid Expiration.", "OK");
                        txtExpiration.Focus();
                        return;
                    }

                    _month = str[0].Trim();
                    // ToFourDigitYear widens the two-digit year using the current calendar's
                    // window, so "27" becomes 2027.
                    _year = CultureInfo.CurrentCulture.Calendar.ToFourDigitYear(yearValue);

                    // Unlike the expired-month branch below, this one does not return, so the year
                    // check that follows still runs.
                    if (Int32.Parse(_month) > 12)
                    {
                        DisplayAlert("Warning", "Enter valid month.", "OK");
                        txtExpiration.Focus();
                    }
                    // A past month is rejected only in the current year; in June, "03/27" passes
                    // while March of the current year fails.
                    if (Int32.Parse(_month) < DateTime.Now.Month)
                    {
                        if (_year == DateTime.Now.Year)
                        {
                            DisplayAlert("Warning", "Month is expired.", "OK");
                            txtExpiration.Focus();
                            return;
                        }
                    }
                    if (_year < DateTime.Now.Year)
                    {
                        DisplayAlert("Warning", "Enter valid year.", "OK");
                        txtExpiration.Focus();
                    }
                    else
                    {
                        txtCvv.Focus();
                    }
                }
            }
        }
        /// <summary>
        /// Any non-blank edit drops the chosen card; whitespace-only text keeps list flags but
        /// still clears _selectedCardDetailsModel.
        /// </summary>
        void TxtExpiration_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtExpiration.Text))
            {
                var length = txtExpiration.Text.ToString().Trim().Length;
                if (length == 5)
                {
                    txtCvv.Focus();
                }
                if (length > 0)
                {
                    _paymentCardList?.Where(w => w.IsSelected == true).ToList().ForEach(w => { w.IsSelected = false; });
                }
                _selectedCardDetailsModel = null;
            }

        }
        /// <summary>
        /// Returns true at once when a card is already chosen; otherwise it validates and builds a
        /// new card from the entries, opens the new-card form when no saved cards exist, or asks
        /// the user to pick one.
        /// </summary>
        public bool Validate()
        {
            var isValid = true;
            if (_selectedCardDetailsModel == null)
            {
                if (stackAddCard.IsVisible)
                {
                    isValid = ValidateNewCardDetails();
                    if (isValid)
                    {
                        CardDetailsModel cardDetailsModel = new CardDetailsModel();
                        cardDetailsModel.HolderName = txtCardName.Text.ToString();
                        cardDetailsModel.CardNumber = _cardNumber;

                        // cardnoLength holds the first digit of the card number, which picks the
                        // brand label: 3, 4, 5 and 6 map to the four names below and any other
                        // digit leaves CardType unset.
                        int cardnoLength = Int32.Parse(cardDetailsModel.CardNumber.Substring(0, 1));
                        if (cardnoLength == 3)
                        {
                            cardDetailsModel.CardType = "American Express";
                        }
                        else if (cardnoLength == 4)
                        {
                            cardDetailsModel.CardType = "VISA";
                        }
                        else if (cardnoLength == 5)
                        {
                            cardDetailsModel.CardType = "MasterCard";
                        }
                        else if (cardnoLength == 6)
                        {
                            cardDetailsModel.CardType = "Discover Card";
                        }

                        cardDetailsModel.ExpiryMonth = _month.Length == 1 ? "0" + _month : _month;
                        cardDetailsModel.ExpiryYear = _year.ToString();
                        cardDetailsModel.CVV = txtCvv.Text.ToString();
                        // Needs the gateway to have been loaded by OnAppearing before the form is
                        // submitted.
                        cardDetailsModel.Gateway = _paymentgateway.ToString();
                        cardDetailsModel.SaveCard = _saveCard;

                        _selectedCardDetailsModel = cardDetailsModel;

                        // The amount and card are written into the shared checkout model, which
                        // ButtonPay_Clicked posts or hands to ConfirmPage.
                        _checkoutDetailsModel.CartTotal = _amountToPay;
                        _checkoutDetailsModel.CardDetails = _selectedCardDetailsModel;

                    }
                }
                else if (_paymentCardList.Count() == 0)
                {
                    // No saved cards exist, so the new-card form is opened and prefilled with the
                    // customer's full name instead of proceeding.
                    isValid = false;
                    DisplayAlert("Warning", "Enter new card details.", "OK");
                    stackAddCard.IsVisible = true;
                    addButton.IsVisible = false;
                    txtCardName.Text = Xamarin.Forms.Application.Current.Properties["CustomerFullName"].ToString();
                }
                else
                {
                    // Saved cards exist but none is marked, so payment waits for a choice.
                    isValid = false;
                    DisplayAlert("Warning", "Select a card to proceed.", "OK");
                }
            }
            return isValid;
        }

        /// <summary>
        /// Checks name, number, expiry and CVV in that order and stops at the first failure,
        /// showing one alert and focusing that field; it checks entry text only, not the parsed
        /// _month and _year.
        /// </summary>
        private bool ValidateNewCardDetails()
        {
            var isValid = true;
            if (txtCardName.Text == null)
            {
                if (isValid != false)
                {
                    isValid = false;
                    DisplayAlert("Warning", "Enter Card Name", "OK");
                    txtCardName.Focus();
                }

            }
            else if (txtCardNo.Text == null)
            {
                if (isValid != false)
                {
                    isValid = false;
                    DisplayAlert("Warning", "Enter Card Number", "OK");
                    txtCardNo.Focus();
                }

            }
            else if (txtCardNo.Text.Length < 18 && txtCardNo.Text.Length < 19)
            {
                if (isValid != false)
                {
                    isValid = false;
                    DisplayAlert("Warning", "Invalid Card Number", "OK");
                    txtCardNo.Focus();
                }

            }
            else if (txtExpiration.Text == null)
            {
                if (isValid != false)
                {
                    isValid = false;
                    DisplayAlert("Warning", "Enter Expiration", "OK");
                    txtExpiration.Focus();
                }

            }
            else if (txtExpiration.Text.ToString().Trim().Length < 5)
            {
                if (isValid != false)
                {
                    isValid = false;
                    DisplayAlert("Warning", "Invalid Expiration.", "OK");
                    txtExpiration.Focus();
                }
            }
            else if (txtCvv.Text == null)
            {
                if (isValid != false)
                {
                    isValid = false;
                    DisplayAlert("Warning", "Enter CVV", "OK");
                    txtCvv.Focus();
                }
            }
            else if (txtCvv.Text.Length < 3)
            {
                if (isValid)
                {
                    isValid = false;
                    DisplayAlert("Warning", "Invalid CVV", "OK");
                    txtCvv.Focus();
                }
            }
            return isValid;
        }

        /// <summary>
        /// Android takes the first IPv4 address from a DNS lookup of the host name, iOS takes the
        /// first IPv4 unicast address on interface en0, and other platforms return null, which the
        /// caller turns into an empty string.
        /// </summary>
        private string GetIPAddress()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                return Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork).ToString();
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                var ni = NetworkInterface.GetAllNetworkInterfaces().Where(x => x.Name.Equals("en0")).First();
                var ipAddressInformation = ni.GetIPProperties().UnicastAddresses.Where(x => x.Address.AddressFamily == AddressFamily.InterNetwork).First();
                return ipAddressInformation.Address.ToString();
            }
            return null;

        }

        /// <summary>
        /// A marked saved card takes priority; otherwise Validate builds the card from the entries,
        /// and the outstanding-payment flag decides between posting now and opening ConfirmPage.
        /// </summary>
        private async void ButtonPay_Clicked(System.Object sender, System.EventArgs e)
        {
            //selected cards
            if (_paymentCardList != null)
            {
                // Setting _selectedCardDetailsModel here makes Validate return true without
                // checking the new-card entries.
                if (_paymentCardList.Where(w => w.IsSelected == true).Any())
                {
                    _selectedCardDetailsModel = _paymentCardList.Where(w => w.IsSelected == true).FirstOrDefault();
                    _selectedCardDetailsModel.Gateway = _paymentgateway;

                    _checkoutDetailsModel.CartTotal = _amountToPay;
                    _checkoutDetailsModel.CardDetails = _selectedCardDetailsModel;
                }
            }

            if (Validate())
            {
                bool isSuccess = false;
                var invoicenumber = "";
                if (_checkoutDetailsModel.IsOutStadningPayment)
                {
                    try
                    {
                        var deviceipAddress = GetIPAddress();
                        OutStandingPaymentModel _outStandingPaymentModel = new OutStandingPaymentModel()
                        {
                            requestType = "outstandingPayment",
                            apiUsername = _username,
                            apiKey = _apiKey,
                            customerId = _customerId,
                            providerId = _providerId,
                            deviceipaddress = deviceipAddress != null ? deviceipAddress.ToString() : ""
                        };

                        if (!string.IsNullOrEmpty(_checkoutDetailsModel.OutStadningPaymentInvoicesList))
                        {
                            _outStandingPaymentModel.invoiceIds = _checkoutDetailsModel.OutStadningPaymentInvoicesIdsList;
                        }
                        if (_checkoutDetailsModel.CardDetails != null)
                        {
                            CheckoutCardDetails cardDetails = new CheckoutCardDetails();
                            cardDetails.gateway = _paymentgateway;
                            // Invariant culture keeps "." as the decimal separator whatever the
                            // device culture, so 12.5 is sent as "12.5".
                            cardDetails.amount = _checkoutDetailsModel.CartTotal.ToString(CultureInfo.InvariantCulture);
                            cardDetails.selectedBillingAddress = "0";

                            // An empty or "0" CardId marks a card typed on this page, so full
                            // details are sent; a saved card is sent by its id alone.
                            if (string.IsNullOrEmpty(_checkoutDetailsModel.CardDetails.CardId) || _checkoutDetailsModel.CardDetails.CardId == "0")
                            {
                                cardDetails.exitingcardid = "0";
                                cardDetails.cardholdername = _checkoutDetailsModel.CardDetails.HolderName;
                                cardDetails.cardnumber = _checkoutDetailsModel.CardDetails.CardNumber;
                                cardDetails.expiryYear = _checkoutDetailsModel.CardDetails.ExpiryYear;
                                cardDetails.expiryMonth = _checkoutDetailsModel.CardDetails.ExpiryMonth;
                                cardDetails.cvv = _checkoutDetailsModel.CardDetails.CVV;
                            }
                            else
                            {
                                cardDetails.exitingcardid = _checkoutDetailsModel.CardDetails.CardId;
                            }
                            _outStandingPaymentModel.carddetails = cardDetails;

                            var data = JsonConvert.SerializeObject(_outStandingPaymentModel);
                            var result = await _paymentBusiness.OutStandingPayment(data);
                            // Any non-empty response counts as success, and the invoice text is
                            // handed to the success popup.
                            if (!string.IsNullOrEmpty(result))
                            {
                                invoicenumber = _checkoutDetailsModel.OutStadningPaymentInvoicesList;
                                isSuccess = true;
                            }

                        }

                        if (isSuccess)
                        {
                            PaymentSuccessPopup paymentSuccessPopup = new PaymentSuccessPopup(invoicenumber, true);
                            paymentSuccessPopup.CallbackEvent += CallbackMethod;
                            paymentSuccessPopup.Show();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception while building or sending the request ends in the same
                        // generic alert.
                        var errorMessage = ex.Message;
                        await DisplayAlert("Warning", "Payment could not be completed. Please try again.", "OK");
                    }
                }
                else
                {
                    // ConfirmPage receives the same checkout model, with CardDetails already set
                    // by Validate or by the selected saved card.
                    await Navigation.PushAsync(new ConfirmPage(App.Resolve<ICheckoutBusiness>(), App.Resolve<ICartBusiness>(),
                        _checkoutDetailsModel));
                }
            }
        }
        /// <summary>
        /// Runs when the success popup reports back; one fixed provider id opens the appointment
        /// list, and every other provider opens the dashboard.
        /// </summary>
        async void CallbackMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone)
            {
                if (_providerId == "2669")
                {
                    await Navigation.PushAsync(new AppointmentListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>()));
                }
                else
                {
                    await Navigation.PushAsync(new DashboardNewPage(App.Resolve<IDashboardBusiness>()));
                }

            }
        }

        /// <summary>
        /// Marks the tapped card as the only selected one, then resets SelectedItem so the same row
        /// can be tapped again.
        /// </summary>
        void SavedCardList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                // Resetting SelectedItem below raises this event again with null, which ends here.
                return;
            }

            var item = e.SelectedItem as CardDetailsModel;
            _paymentCardList.Where(w => w.IsSelected == true).ToList().ForEach(w => { w.IsSelected = false; });
            item.IsSelected = true;

            (sender as ListView).SelectedItem = null;
        }
        void SaveCard_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }
        /// <summary>
        /// The tapped image's BindingContext is the card row; all saved-card flags are cleared
        /// along with the chosen card.
        /// </summary>
        private void checkBtn_Clicked(object sender, EventArgs e)
        {
            var selectCardImage = sender as Image;
            var selectedItem = (CardDetailsModel)selectCardImage.BindingContext;

            _paymentCardList.Where(w => w.IsSelected == true).ToList().ForEach(w => { w.IsSelected = false; });
            // ToList is what forces the Select lambda to run; without it the assignment inside
            // never happens.
            _paymentCardList.Where(w => w.CardId == selectedItem.CardId).Select(w => w.IsSelected = false).ToList();
            _selectedCardDetailsModel = null;
        }

        /// <summary>
        /// Marks the tapped card's row through its image BindingContext and hides the new-card
        /// form.
        /// </summary>
        void addBtn_Clicked(System.Object sender, System.EventArgs e)
        {
            var selectCardImage = sender as Image;
            var selectedItem = (CardDetailsModel)selectCardImage.BindingContext;

            _paymentCardList.Where(w => w.IsSelected == true).ToList().ForEach(w => { w.IsSelected = false; });
            // Every card sharing the tapped CardId is marked, and as above ToList forces the
            // assignment to run.
            _paymentCardList.Where(w => w.CardId == selectedItem.CardId).Select(w => w.IsSelected = true).ToList();
            stackAddCard.IsVisible = false;
            addButton.IsVisible = true;
        }
        /// <summary>
        /// Clears saved-card flags and opens the new-card form prefilled with the customer's full
        /// name.
        /// </summary>
        void AddCard_Clicked(object sender, EventArgs e)
        {
            if (_paymentCardList != null)
            {
                if (_paymentCardList.Count() > 0)
                {
                    _paymentCardList.Where(w => w.IsSelected == true).ToList().ForEach(w => { w.IsSelected = false; });
                }
            }
            stackAddCard.IsVisible = true;
            addButton.IsVisible = false;
            txtCardName.Text = Xamarin.Forms.Application.Current.Properties["CustomerFullName"].ToString();
        }
        /// <summary>
        /// Posts the typed card as a saveCreditCard request and reloads the saved-card list when
        /// the service reports success; an exception leaves isSuccess false, so the list is not
        /// reloaded.
        /// </summary>
        async void SaveNewCard_Tapped(object sender, EventArgs e)
        {
            bool isSuccess = false;
            try
            {

                if (ValidateNewCardDetails())
                {
                    // Month, year and number come from the unfocus handlers, so they reflect the
                    // last parsed entry rather than the raw text.
                    NewCardSaveModel newCardSaveModel = new NewCardSaveModel
                    {
                        requestType = "saveCreditCard",
                        apiUsername = _username,
                        apiKey = _apiKey,
                        customerId = _customerId,
                        providerId = _providerId,
                        gateway = _paymentgateway.ToString(),
                        cardnumber = _cardNumber,
                        expiryYear = _year.ToString(),
                        expiryMonth = _month.Length == 1 ? "0" + _month : _month,
                        cvv = txtCvv.Text.ToString(),
                        cardholdername = txtCardName.Text.ToString(),
                        SaveCard = _saveCard
                    };
                    var data = JsonConvert.SerializeObject(newCardSaveModel);
                    isSuccess = await _paymentBusiness.SaveNewCard(data);
                }
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
            if (isSuccess)
            {
                GetSaveCardsList();
            }

        }
    }
}
