/*
 * Shows a customer's outstanding invoices, lets the user pick which to pay, and starts a payment
 * for the picked ones. Each time the page appears it fetches the payment gateway and the invoice
 * list, then rebuilds the selection from the comma-joined invoice numbers in _invoiceList; on the
 * first appearance every invoice is selected. Every tap handler changes IsSelected on items in
 * _customerInvoicesModelList, then recomputes the pay total and rewrites _invoiceList, so the
 * selection carries over to the next OnAppearing. The pay handler builds a CheckoutDetailsModel
 * from the selected items and opens PaymentPage only when the total is positive and a usable
 * gateway was returned.
 */
namespace BaseXamarinApp.Views.Dashboard
{
    using BaseXamarinApp.Business;
    using BaseXamarinApp.Model;
    using BaseXamarinApp.Views.PopUp;
    using System;
    using System.Linq;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Outstanding balance page class 
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OutstandingBalancePage : ContentPage
    {
        #region * *  Data member and properties  **

        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        /// <summary>
        /// Comma-joined invoice numbers of the selected items; OnAppearing reads it back to restore
        /// the selection after the page is shown again.
        /// </summary>
        public string _invoiceList;
        public string _invoiceIds;

        private readonly IMyAccountBusiness _myAccountBusiness;
        private readonly IPaymentBusiness _paymentBusiness;
        /// <summary>
        /// Invoices sorted newest first; null until OnAppearing's fetch returns at least one
        /// invoice.
        /// </summary>
        private System.Collections.Generic.List<CustomerInvoicesModel> _customerInvoicesModelList;
        private GateWayModel _gatewayModel;
        private bool _isFirstLoad = true;

        #endregion                   
        #region ** Constructors and destructors **

        /// <summary>
        /// outstanding balance page constructor
        /// </summary>
        /// <param name="myAccountBusiness">my account business</param>
        /// <param name="paymentBusiness">payment business</param>
        public OutstandingBalancePage(IMyAccountBusiness myAccountBusiness, IPaymentBusiness paymentBusiness)
        {
            _myAccountBusiness = myAccountBusiness;
            _paymentBusiness = paymentBusiness;
            // These indexers throw if a key is absent, so the customer and key entries must be in
            // Application.Current.Properties before this page is built.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            // _isFirstLoad marks the first load; OnAppearing then selects every invoice
            // instead of restoring a saved selection.
            _invoiceList = "";
            _invoiceIds = "";
            this.InitializeComponent();
        }

        /// <summary>
        /// When page appears
        /// </summary>
        protected async override void OnAppearing()
        {
            // The loader shows only while the gateway and invoice calls are pending and is hidden
            // again at the end of this method.
            OutstandingBalanceLoader.IsRunning = true;
            OutstandingBalanceLoader.IsVisible = true;
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }

            var gatewayResponse = await _paymentBusiness.GetPaymentGateway(_username, _apiKey);
            _gatewayModel = gatewayResponse;

            // When no gateway model comes back, the pay button keeps whatever enabled state it
            // already had.
            if (_gatewayModel != null)
            {
                if (_gatewayModel.GateWay == "No Result")
                {
                    frmPaybtn.IsEnabled = false;
                }
                else
                {
                    frmPaybtn.IsEnabled = true;
                }
            }
            // The business call takes a query-string fragment, so the customer id goes in with a
            // leading '&'.
            var invoices = await _myAccountBusiness.GetCustomerOutstandingInvoices(_username, _apiKey, "&customerId=" + _customerId);
            if (invoices.Any())
            {
                noRecordsMessage.IsVisible = false;
                stkOutStanding.IsVisible = true;
                frmPaybtn.IsVisible = true;
                checkAll.IsVisible = true;
                // Only runs when at least one invoice exists, so the tap and pay handlers that
                // read this list assume a non-empty fetch has happened.
                _customerInvoicesModelList = invoices.OrderByDescending(c => c.InvoiceDate).ToList();

                if (!_isFirstLoad) // in case of uncheck another requirement
                {
                    // Rebuilds the earlier selection; for example, "A1,A2" with three fetched
                    // invoices gives counts 2 and 3, so checkAll is hidden and unCheckAll is
                    // shown.
                    var invoiceArray = _invoiceList.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x).ToList();
                    if (invoiceArray.ToList().Count == invoices.ToList().Count)
                    {
                        checkAll.IsVisible = true;
                        unCheckAll.IsVisible = false;
                    }
                    else
                    {
                        checkAll.IsVisible = false;
                        unCheckAll.IsVisible = true;
                    }

                    // Select is lazy, so the trailing ToList is what runs the assignment on each
                    // item; this line clears every flag before the saved numbers are applied.
                    _customerInvoicesModelList.Select(w => w.IsSelected = false).ToList();
                    _customerInvoicesModelList.Where(w => invoiceArray.Contains(w.InvoiceNumber)).Select(c => c.IsSelected = true).ToList();
                }
                else // first default time
                {
                    // Marks every invoice selected and stores their numbers, so a later appearance
                    // takes the restore branch above.
                    _customerInvoicesModelList.Select(w => w.IsSelected = true).ToList();
                    unCheckAll.IsVisible = false;
                    _invoiceList = String.Join(",", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.InvoiceNumber).ToList());
                    _isFirstLoad = false;
                }

                outstanding.ItemsSource = _customerInvoicesModelList;
                // The outstanding figure sums every invoice, while the pay figure below sums only
                // selected ones; "{0:C2}" formats in the current culture's currency with two
                // decimals.
                outstandingAmount.Text = String.Format("{0:C2}", _customerInvoicesModelList.Select(c => c.Amount).Sum());
                payAmount.Text = String.Format("{0:C2}", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.Amount).Sum());
            }
            else
            {
                noRecordsMessage.IsVisible = true;
                stkOutStanding.IsVisible = false;
                frmPaybtn.IsVisible = false;
                checkAll.IsVisible = false;
                // With no invoices both totals show a formatted zero and the pay frame is hidden.
                outstandingAmount.Text = String.Format("{0:C2}", 0);
                payAmount.Text = String.Format("{0:C2}", 0);
            }

            OutstandingBalanceLoader.IsRunning = false;
            OutstandingBalanceLoader.IsVisible = false;
        }       

        #endregion
        #region ** Private Methods **

        /// <summary>
        /// Tapped event of the check
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event</param>
        void TapGestureRecognizercheck_Tapped(object sender, EventArgs e)
        {
            // The tapped label's BindingContext is the invoice row it sits in; tapping this label
            // clears that invoice's selection.
            var checkImage = (Label)sender;
            var selectedItem = (CustomerInvoicesModel)checkImage.BindingContext;

            // Matching is by InvoiceId, so any list entries sharing that id all change together.
            _customerInvoicesModelList.Where(w => w.InvoiceId == selectedItem.InvoiceId).Select(w => w.IsSelected = false).ToList();
            payAmount.Text = String.Format("{0:C2}", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.Amount).Sum());
            _invoiceList = String.Join(",", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.InvoiceNumber).ToList());
        }

        /// <summary>
        /// Tapped event of the UnCheck
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event</param>
        void TapGestureRecognizerunCheck_Tapped(object sender, EventArgs e)
        {
            var checkImage = (Label)sender;
            var selectedItem = (CustomerInvoicesModel)checkImage.BindingContext;

            // Tapping this label marks the row's invoice selected, the reverse of the handler
            // above.
            _customerInvoicesModelList.Where(w => w.InvoiceId == selectedItem.InvoiceId).Select(w => w.IsSelected = true).ToList();
            payAmount.Text = String.Format("{0:C2}", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.Amount).Sum());
            _invoiceList = String.Join(",", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.InvoiceNumber).ToList());
        }

        [Obsolete]
        private async void TapGestureRecognizerPdfImage_Tapped(object sender, System.EventArgs e)
        {
            var outstandingItem = (CustomerInvoicesModel)((Label)sender).BindingContext;
            // Asks for the invoice PDF by customer and invoice id; an empty or null result opens
            // nothing.
            var result = await _myAccountBusiness.GetInvoicePdf(_username, _apiKey, "&customerId=" + _customerId + "&invoiceId=" + outstandingItem.InvoiceId.ToString());

            if (!string.IsNullOrEmpty(result))
            {
                await Navigation.PushAsync(new Views.MyAccount.InvoicePDFPage(result, null));
            }
        }

        /// <summary>
        /// Tapped event of the Check All
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event</param>
        void TapGestureRecognizercheckAll_Tapped(object sender, EventArgs e)
        {
            // Clears the selection of every invoice, after which unCheckAll is shown in place of
            // checkAll and the pay total becomes zero.
            _customerInvoicesModelList.Select(w => w.IsSelected = false).ToList();
            unCheckAll.IsVisible = true;
            checkAll.IsVisible = false;
            payAmount.Text = String.Format("{0:C2}", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.Amount).Sum());
            _invoiceList = String.Join(",", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.InvoiceNumber).ToList());
        }

        /// <summary>
        /// Tapped event of the UnCheck All
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event</param>
        void TapGestureRecognizerunCheckAll_Tapped(object sender, EventArgs e)
        {
            // Selects every invoice and swaps the labels back, so checkAll shows again and the pay
            // total equals the outstanding total.
            _customerInvoicesModelList.Select(w => w.IsSelected = true).ToList();
            checkAll.IsVisible = true;
            unCheckAll.IsVisible = false;
            payAmount.Text = String.Format("{0:C2}", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.Amount).Sum());
            _invoiceList = String.Join(",", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.InvoiceNumber).ToList());
        }

        /// <summary>
        /// Select items for the list
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event</param>
        void outstanding_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null at the end of this handler raises the event again with
            // a null item, and this guard ends that second call.
            if (e.SelectedItem == null)
            {
                return;
            }

            CustomerInvoicesModel selectedItem = e.SelectedItem as CustomerInvoicesModel;
            // Flips the tapped invoice's flag, using the negated value of the selected item for
            // every entry with the same InvoiceId.
            _customerInvoicesModelList.Where(w => w.InvoiceId == selectedItem.InvoiceId).Select(w => w.IsSelected = !selectedItem.IsSelected).ToList();
            payAmount.Text = String.Format("{0:C2}", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.Amount).Sum());
            _invoiceList = String.Join(",", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.InvoiceNumber).ToList());

            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Tapped event of the pay button
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event</param>
        private async void TapGestureRecognizerPay_Tapped(object sender, EventArgs e)
        {
            // Disabled at once so repeated taps cannot push several payment pages; OnAppearing
            // enables it again when a gateway model is returned, and a zero total re-enables it.
            frmPaybtn.IsEnabled = false;
            var checkOutDetailsPage = new CheckoutDetailsModel();
            // The cart total is the sum of the selected amounts; for example, selected invoices of
            // 40.00 and 10.50 give 50.50.
            checkOutDetailsPage.CartTotal = _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.Amount).Sum();
            checkOutDetailsPage.OutStadningPaymentInvoicesList = String.Join(",", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.InvoiceNumber).ToList());
            _invoiceList = String.Join(",", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.InvoiceNumber).ToList());
            // Invoice ids go to the checkout as a separate comma-joined list, next to the invoice
            // numbers above.
            checkOutDetailsPage.OutStadningPaymentInvoicesIdsList = String.Join(",", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.InvoiceId).ToList());

            checkOutDetailsPage.IsOutStadningPayment = true;

            checkOutDetailsPage.GateWayModel = _gatewayModel;

            // A positive total opens PaymentPage only when the gateway model exists and is not "No
            // Result"; otherwise nothing is pushed and the button stays disabled until OnAppearing
            // enables it.
            if (checkOutDetailsPage.CartTotal > 0)
            {
                if (_gatewayModel != null && _gatewayModel.GateWay != "No Result")
                {
                    await Navigation.PushAsync(new PaymentPage(App.Resolve<IPaymentBusiness>(), checkOutDetailsPage));
                }
            }
            else
            {                
                // A zero total shows an alert and re-enables the button so the user can change the
                // selection and try again.
                var popUp = new AlertPopup("A", "No amount to proceed.", true, 50, 30);
                popUp.Show();
                frmPaybtn.IsEnabled = true;
                return;
            }
        }

        #endregion
    }
}
