/*
 * Shows the signed-in customer's outstanding payments in a list, with a running total and an
 * invoice-number search. The constructor reads the customer's identity and credentials from the
 * application's stored properties, and every time the page appears it fetches the payments again
 * through the account business object and keeps them in a page-level list. Both search events
 * filter that cached list and rebind it, so searching depends on a completed fetch. The hardware
 * back button is handled by popping the page from the navigation stack.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Views.MyAccount
{
    /// <summary>
    /// Outstanding Payments Page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OutstandingPaymentPage : ContentPage
    {
        /// <summary>
        /// My account business object declaration
        /// </summary>
        private readonly IMyAccountBusiness _myAccountBusiness;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        public string _searchString;

        private List<OutstandingPaymentModel> _OutstandingPaymentModelList;

        public OutstandingPaymentPage(IMyAccountBusiness myAccountBusiness)
        {
            _myAccountBusiness = myAccountBusiness;
            // The properties indexer throws if any of these four keys is missing, so the page can
            // only be built after they are stored.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            InitializeComponent();
        }

        /// <summary>
        /// Overridden event of page OnAppearing.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                outStandingLoader.IsRunning = true;
                outStandingLoader.IsVisible = true;
                // Builds a query fragment that begins with "&". For example, provider 7 and
                // customer 42 give "&providerId=7&customerId=42".
                string url = "&providerId=" + this._providerId + "&customerId=" + this._customerId.ToString();
                // The list is fetched again on every appearance, which replaces the cached list
                // and resets the list view to show every payment, whatever text is in the search
                // bar.
                _OutstandingPaymentModelList = (await _myAccountBusiness.GetOutstandingPaymentList(this._username, this._apiKey, url)).ToList<OutstandingPaymentModel>();
                outstandingPayments.ItemsSource = _OutstandingPaymentModelList;
                if (_OutstandingPaymentModelList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    // The total counts only payments with IsSelected set and is formatted as
                    // currency with two decimals in the current culture. For example, selected
                    // amounts 10.5 and 4.25 show as 14.75 with the culture's currency symbol.
                    noRecordsMessage.IsVisible = false;
                    //Calculate sum of amount.
                    lblTotal.Text = string.Format("{0:C2}", _OutstandingPaymentModelList.Where(w => w.IsSelected == true).Select(c => c.Amount).Sum());
                }
                // The loader is hidden here on success; if the fetch throws, the catch hides the
                // spinner instead.
                outStandingLoader.IsRunning = false;
                outStandingLoader.IsVisible = false;
            }
            catch (Exception ex)
            {
                var exception = ex.Message;
                outStandingLoader.IsRunning = false;
                outStandingLoader.IsVisible = false;
                // The exception message is shown to the user as the alert body.
                await DisplayAlert("Error", exception, "OK");
            }

        }

        /// <summary>
        /// Event for SearchBar Text Changed
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string searchText = ((SearchBar)sender).Text;
            BindFilterResultstoOutstandingPaymentList(searchText);
        }

        /// <summary>
        /// Event for Searchbar button pressed event
        /// </summary>
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            string searchText = ((SearchBar)sender).Text;
            BindFilterResultstoOutstandingPaymentList(searchText);
        }

        /// <summary>
        /// This method is used to bind the outstanding payments filtered by invoice number to the list based on search text.
        /// </summary>
        /// <param name="searchText">The search text.</param>
        private void BindFilterResultstoOutstandingPaymentList(string searchText = "")
        {
            try
            {
                List<OutstandingPaymentModel> filteredCustomerSearchlist = new List<OutstandingPaymentModel>();
                if (!string.IsNullOrEmpty(searchText))
                {
                    // Matching is a case-insensitive substring test on the invoice number, so
                    // "inv" matches "INV-0012".
                    foreach (var appointment in _OutstandingPaymentModelList.Where(i => i.InvoiceNumber.ToLower().Contains(searchText.ToLower())))
                    {
                        filteredCustomerSearchlist.Add(appointment);
                    }
                }
                else
                {
                    // An empty or null search shows the cached list instance itself, not a copy.
                    filteredCustomerSearchlist = _OutstandingPaymentModelList;
                }
                outstandingPayments.ItemsSource = filteredCustomerSearchlist;
                if (filteredCustomerSearchlist.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // When filtering throws, for example because no list has been fetched yet, the
                // list view and the no-records message stay as they were.
                var exception = ex.Message;
            }
        }

        /// <summary>
        /// Method used to handle(remove) the "Back" button of Hardware for Android  devices
        /// </summary>
        /// <returns>bool</returns>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync();
            // Returning true marks the press as handled, so the framework does no back navigation
            // of its own and only the pop above takes effect.
            return true;
        }
    }
}
