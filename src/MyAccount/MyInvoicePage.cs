/*
 * Shows a customer's invoices in a list that can be filtered to all, paid or unpaid and narrowed
 * by a search string, and lets the user tick unpaid invoices to build a payment total or open the
 * PDF of a paid one. OnAppearing reads the payment gateway and the invoice list and sets the
 * filter picker. GetInvoiceList then filters, sorts and binds the list, reusing the list fetched
 * on appearance once before fetching again. Ticks live in two places that the tap handlers keep in
 * step: the IsSelected flag on each row and the comma-separated _invoiceList, which survives a
 * refetch and restores the ticks. Customer credentials come from Application.Current.Properties
 * and are passed with every business call.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyInvoicePage : ContentPage
    {
        private readonly IMyAccountBusiness _myAccountBusiness;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        /// <summary>
        /// Rows currently bound to the list after filtering and sorting; the tap and selection
        /// handlers read and change it, so they rely on GetInvoiceList having run first.
        /// </summary>
        List<CustomerInvoicesModel> _customerInvoicesModelList;
        /// <summary>
        /// Invoices fetched by OnAppearing, handed once to the next GetInvoiceList call and then
        /// set to null so later calls fetch fresh.
        /// </summary>
        List<CustomerInvoicesModel> _allInvoicesModelList;
        public bool _showOnlyNotPaid;
        public string _searchString;
        /// <summary>
        /// Filter key; OnAppearing indexes the picker dictionary with it after the first load, so
        /// it must then be exactly "All", "Paid" or "Unpaid" or the lookup throws. GetInvoiceList
        /// compares it case-insensitively, and any other value behaves as All.
        /// </summary>
        public string _typevalue;
        /// <summary>
        /// Comma-separated invoice numbers of the ticked rows, rebuilt after each tick change;
        /// empty means no saved ticks, which under the unpaid filter ticks every unpaid invoice.
        /// </summary>
        public string _invoiceList;
        private readonly IPaymentBusiness _paymentBusiness;
        GateWayModel _gatewayModel;
        /// <summary>
        /// Cleared only after a load that returned at least one invoice, so an empty first result
        /// keeps first-load behaviour for the next appearance.
        /// </summary>
        private bool _isFirstLoad = true;

        public MyInvoicePage(IMyAccountBusiness myAccountBusiness, IPaymentBusiness paymentBusiness, bool showOnlyNotPaid = false)
        {
            _myAccountBusiness = myAccountBusiness;
            _paymentBusiness = paymentBusiness;
            _showOnlyNotPaid = showOnlyNotPaid;
            _typevalue = "All";
            _invoiceList = "";
            // The indexer throws if any of these four keys is missing, so the page can only be
            // built after they have been stored.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _searchString = "";
            InitializeComponent();
        }
        protected async override void OnAppearing()
        {
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
            GateWayModel gatewayModel = await _paymentBusiness.GetPaymentGateway(_username, _apiKey);

            _gatewayModel = gatewayModel;

            // The search string goes into the query as it stands; on appearance it is whatever the
            // last search left, empty at first.
            IEnumerable<CustomerInvoicesModel> invoicelist = await _myAccountBusiness.GetCustomerInvoices(_username, _apiKey, "&customerId=" + _customerId + "&search=" + _searchString);

            _allInvoicesModelList = invoicelist.ToList();

            Dictionary<string, string> genderPickerSource = new Dictionary<string, string>()
            {
              { "All", "All" },
              { "Paid", "Paid" },
              { "Unpaid", "Unpaid" }
            };

            // Filling the picker only when it is empty stops the items being added again each time
            // the page reappears.
            if (paidnonpaid.Items.Count == 0)
            {
                foreach (var item in genderPickerSource.Values)
                {
                    paidnonpaid.Items.Add(item);
                }
            }

            if (invoicelist.Any())
            {
                if (_isFirstLoad)
                {
                    if (invoicelist.Any())
                    {
                        // On first load the picker opens on Unpaid when any invoice's status is
                        // not "paid" (compared case-insensitively), otherwise on All.
                        if (invoicelist.Where(p => p.PaymentStatus.ToLower() != "paid").ToList().Any())
                        {
                            paidnonpaid.SelectedItem = genderPickerSource["Unpaid"];
                        }
                        else
                        {
                            paidnonpaid.SelectedItem = genderPickerSource["All"];
                        }
                    }
                    else
                    {
                        paidnonpaid.SelectedItem = genderPickerSource["All"];
                    }
                    _isFirstLoad = false;
                }
                else
                {
                    // Only reached after the first load, so the filter returns to the last
                    // chosen type instead of the default.
                    paidnonpaid.SelectedItem = genderPickerSource[_typevalue];
                }
            }
            else
            {
                paidnonpaid.SelectedItem = genderPickerSource["All"];
            }

            // Both branches enable frmPay, so it is enabled whenever a gateway model came back and
            // left as it was when the call returned null.
            if (_gatewayModel != null)
            {
                if (_gatewayModel.GateWay == "No Result")
                {
                    frmPay.IsEnabled = true;
                }
                else
                {
                    frmPay.IsEnabled = true;
                }
            }

        }

        /// <summary>
        /// Loads, filters and binds invoices according to _typevalue and _invoiceList, then sets
        /// the totals. It is async void, so callers cannot await it; two quick calls run side by
        /// side and the list shown is the one from whichever finishes last.
        /// </summary>
        async void GetInvoiceList()
        {

            MyInvoiceListLoader.IsRunning = true;
            MyInvoiceListLoader.IsVisible = true;
            // Reusing the cached list once avoids a second fetch right after the page appears;
            // every later call fetches again with the current search string.
            if (_allInvoicesModelList == null)
            {
                _customerInvoicesModelList = (await _myAccountBusiness.GetCustomerInvoices(_username, _apiKey, "&customerId=" + _customerId + "&search=" + _searchString)).ToList();
            }
            else
            {
                _customerInvoicesModelList = _allInvoicesModelList;
                _allInvoicesModelList = null;
            }

            if (_customerInvoicesModelList.Any())
            {
                stkOutStanding.IsVisible = true;
                noRecordsMessage.IsVisible = false;
                if (_typevalue.ToLower() == "unpaid")
                {
                    if (!string.IsNullOrEmpty(_invoiceList))
                    {
                        IEnumerable<string> invoiceArray = _invoiceList.Split(',').Select(x => x);
                        // Select followed by ToList is what runs the setters, since LINQ queries
                        // are lazy. Ticks are cleared first, then set on rows whose invoice number
                        // appears in the list; matching is exact, so "A1,A3" ticks A1 and A3,
                        // while "A1, A3" would not match A3.
                        _customerInvoicesModelList.Select(w => w.IsSelected = false).ToList();
                        _customerInvoicesModelList.Where(w => invoiceArray.Contains(w.InvoiceNumber)).Select(c => c.IsSelected = true).ToList();
                        // Paid rows are dropped after ticking, and the rest are sorted newest
                        // invoice date first.
                        _customerInvoicesModelList = _customerInvoicesModelList.Where(p => p.PaymentStatus.ToLower() != "paid").OrderByDescending(c => c.InvoiceDate).ToList();
                    }
                    else
                    {
                        // With no saved ticks, every unpaid invoice starts ticked, so the pay
                        // total begins as the full outstanding amount.
                        _customerInvoicesModelList.Where(p => p.PaymentStatus.ToLower() != "paid").Select(w => w.IsSelected = true).ToList();
                        _customerInvoicesModelList = _customerInvoicesModelList.Where(p => p.PaymentStatus.ToLower() != "paid").OrderByDescending(c => c.InvoiceDate).ToList();
                    }
                    // checkAll shows only when unpaid rows remain; unCheckAll is hidden in every
                    // branch here.
                    if (_customerInvoicesModelList.Any())
                    {
                        checkAll.IsVisible = true;
                        unCheckAll.IsVisible = false;
                    }
                    else
                    {
                        checkAll.IsVisible = false;
                        unCheckAll.IsVisible = false;
                    }
                }
                else if (_typevalue.ToLower() == "paid")
                {
                    checkAll.IsVisible = false;
                    unCheckAll.IsVisible = false;
                    // Paid rows keep their fetched order and their existing IsSelected flags.
                    _customerInvoicesModelList = _customerInvoicesModelList.Where(p => p.PaymentStatus.ToLower() == "paid").ToList();
                }
                else
                {
                    checkAll.IsVisible = false;
                    unCheckAll.IsVisible = false;
                    // The All filter restores saved ticks the same way but keeps paid rows.
                    if (!string.IsNullOrEmpty(_invoiceList))
                    {
                        IEnumerable<string> invoiceArray = _invoiceList.Split(',').Select(x => x);
                        _customerInvoicesModelList.Select(w => w.IsSelected = false).ToList();
                        _customerInvoicesModelList.Where(w => invoiceArray.Contains(w.InvoiceNumber)).Select(c => c.IsSelected = true).ToList();
                        _customerInvoicesModelList = _customerInvoicesModelList.OrderByDescending(c => c.InvoiceDate).ToList();
                    }
                    else
                    {
                        _customerInvoicesModelList = _customerInvoicesModelList.OrderByDescending(c => c.InvoiceDate).ToList();
                    }
                }


                // Both labels show the sum of ticked amounts as currency with two decimals in the
                // current culture; later tick changes update only payAmount. Example: ticked
                // amounts of 40.00 and 12.50 show 52.50.
                outstandingAmount.Text = String.Format("{0:C2}", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.Amount).Sum());
                payAmount.Text = String.Format("{0:C2}", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.Amount).Sum());
            }
            else
            {
                stkOutStanding.IsVisible = false;
                noRecordsMessage.IsVisible = true;
                checkAll.IsVisible = false;
                unCheckAll.IsVisible = false;
                outstandingAmount.Text = String.Format("{0:C2}", 0);
                payAmount.Text = String.Format("{0:C2}", 0);
            }


            Invoicelist.ItemsSource = _customerInvoicesModelList;

            // Checked again because filtering can empty a list that was non-empty before, for
            // example the Paid filter when nothing is paid.
            if (_customerInvoicesModelList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                noRecordsMessage.IsVisible = false;
            }

            // Keeps the loader visible for a further 800 ms after binding before hiding it.
            await Task.Delay(800);
            MyInvoiceListLoader.IsRunning = false;
            MyInvoiceListLoader.IsVisible = false;
        }



        private void Button_Clicked(object sender, EventArgs e)
        {

        }

        [Obsolete]
        private async void TapGestureRecognizerPdfImage_Tapped(object sender, EventArgs e)
        {

            // The tapped label's binding context is its invoice row; the returned string is passed
            // to InvoicePDFPage only when it is not empty.
            var label = (Label)sender;
            var selectedItem = (CustomerInvoicesModel)label.BindingContext;
            string returnString = await _myAccountBusiness.GetInvoicePdf(_username, _apiKey, "&customerId=" + _customerId + "&invoiceId=" + selectedItem.InvoiceId.ToString());

            if (!string.IsNullOrEmpty(returnString))
            {
                await Navigation.PushAsync(new InvoicePDFPage(returnString));
            }
        }

        private async void Invoicelist_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises this event again with null, which returns here.
            if (e.SelectedItem == null)
            {
                return;
            }
            CustomerInvoicesModel selectedItem = e.SelectedItem as CustomerInvoicesModel;
            int invId = selectedItem.InvoiceId;
            // Paid rows open their PDF instead of toggling a tick, and only when the invoice id is
            // positive.
            if (selectedItem.PaymentStatus.ToLower() == "paid")
            {
                ((ListView)sender).SelectedItem = null;
                if (invId > 0)
                {
                    string returnString = await _myAccountBusiness.GetInvoicePdf(_username, _apiKey, "&customerId=" + _customerId + "&invoiceId=" + invId.ToString());
                    if (!string.IsNullOrEmpty(returnString))
                    {
                        await Navigation.PushAsync(new InvoicePDFPage(returnString));
                    }
                }
            }
            else
            {
                // Flips the tick on rows with this invoice id, then rebuilds the pay total and
                // _invoiceList so that a later refresh restores the same ticks. Clearing the list
                // selection afterwards lets the same row be tapped again.
                _customerInvoicesModelList.Where(w => w.InvoiceId == selectedItem.InvoiceId).Select(w => w.IsSelected = !(selectedItem.IsSelected)).ToList();
                payAmount.Text = String.Format("{0:C2}", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.Amount).Sum());
                _invoiceList = string.Join(",", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.InvoiceNumber));
                ((ListView)sender).SelectedItem = null;
            }

        }

        /// <summary>
        /// Clears the tick on the tapped row's invoice and refreshes payAmount and _invoiceList;
        /// outstandingAmount is left unchanged.
        /// </summary>
        private void TapGestureRecognizercheck_Tapped(object sender, EventArgs e)
        {

            var label = (Label)sender;
            var selectedItem = (CustomerInvoicesModel)label.BindingContext;
            _customerInvoicesModelList.Where(w => w.InvoiceId == selectedItem.InvoiceId).Select(w => w.IsSelected = false).ToList();
            payAmount.Text = String.Format("{0:C2}", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.Amount).Sum());
            _invoiceList = string.Join(",", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.InvoiceNumber));

        }

        /// <summary>
        /// Sets the tick on the tapped row's invoice, the reverse of the handler above, with the
        /// same refresh of the total and _invoiceList.
        /// </summary>
        private void TapGestureRecognizerunCheck_Tapped(object sender, EventArgs e)
        {


            var label = (Label)sender;
            var selectedItem = (CustomerInvoicesModel)label.BindingContext;
            _customerInvoicesModelList.Where(w => w.InvoiceId == selectedItem.InvoiceId).Select(w => w.IsSelected = true).ToList();
            payAmount.Text = String.Format("{0:C2}", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.Amount).Sum());
            _invoiceList = string.Join(",", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.InvoiceNumber));

        }

        /// <summary>
        /// Returning true stops the default back navigation; a new MyAccountPage is pushed in its
        /// place without awaiting the push.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PushAsync(new MyAccountPage());

            return true;
        }

        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var text = ((SearchBar)sender).Text;
            // A null search text becomes empty, so the query is then sent with an empty search.
            _searchString = text ?? "";
            GetInvoiceList();
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var text = ((SearchBar)sender).Text;
            // Each text change starts its own reload, so typing sends one fetch per keystroke.
            _searchString = text ?? "";
            GetInvoiceList();
        }
    }
}
