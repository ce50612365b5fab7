/*
 * Shows a customer's account summary for one chosen year as a list with totals, plus an
 * invoice-number search. The constructor reads the customer name, API key, customer id and
 * provider id from Application.Current.Properties. OnAppearing fills the year picker, and a change
 * of its selection runs summary_SelectedIndexChanged, which stores the year and starts
 * getDataHandler. getDataHandler fetches the rows through IMyAccountBusiness, caches them in
 * _accountSummaryModelList and shows totals, and the search handlers then filter that cached list
 * without fetching again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using Xamarin.Forms.Internals;
using BaseXamarinApp.Model;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms.PlatformConfiguration;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Newtonsoft.Json;
using Plugin.LatestVersion;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountSummaryPage : ContentPage
    {
        private readonly IMyAccountBusiness _myAccountBusiness;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        public string _acctSummary;
        List<AccountSummaryModel> _accountSummaryModelList;
        /// <summary>
        /// Reading these four keys with the indexer throws if any is absent, so they must be stored
        /// before the page is built; the background image is optional and is guarded by
        /// ContainsKey.
        /// </summary>
        public AccountSummaryPage(IMyAccountBusiness myAccountBusiness)
        {
            _myAccountBusiness = myAccountBusiness;
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();

            InitializeComponent();
            // bgImage exists only once InitializeComponent has run, so this lookup has to follow
            // it.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }


        protected override void OnAppearing() 
        {
            try
            {
                List<AccountSummaryYearModel> Acctsummary = new List<AccountSummaryYearModel>();
                // Years run from the current one down to 2016 inclusive, with Id counting up from
                // 1: if the current year is N, the items are N (Id 1), N-1 (Id 2), and so on down
                // to 2016.
                for (int year = DateTime.Now.Year, id = 1; year >= 2016; year--, id++)
                {
                    Acctsummary.Add(new AccountSummaryYearModel { Name = year.ToString(), Id = id });
                }


                acctSummary.ItemsSource = Acctsummary;
                // Selecting the first and newest year is what hands control to
                // summary_SelectedIndexChanged, which performs the load.
                acctSummary.SelectedIndex = 0;
            }

            catch (Exception ex)
            {
                var exception = ex.Message;
            }

        }






        /// <summary>
        /// Being async void, callers cannot await it, so every failure is caught here and shown as
        /// an alert, and the loader is hidden on both paths.
        /// </summary>
        private async void getDataHandler() 
        {
            try
            {
                AccountSummaryLoader.IsRunning = true;
                AccountSummaryLoader.IsVisible = true;

                // The query text starts with an ampersand and carries the provider, the customer
                // and the year text held in _acctSummary.
                string queryParameter = "&providerId=" + _providerId + "&customerId=" + _customerId.ToString() + "&year=" + _acctSummary.ToString();
                _accountSummaryModelList = (await _myAccountBusiness.GetAccountSummaryDetails(_username, _apiKey, queryParameter)).ToList();
                AccountSummary.ItemsSource = _accountSummaryModelList;

                if (_accountSummaryModelList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;

                    // Only rows with IsSelected true are summed, formatted as currency with two
                    // decimals in the current culture, so due amounts 10 and 5.5 give 15.50. When
                    // the list is empty these labels keep their earlier values.
                    lblTotal.Text = String.Format("{0:C2}", _accountSummaryModelList.Where(w=> w.IsSelected == true).Select(c => c.DueAmount).Sum());
                    lblPaidTotal.Text = String.Format("{0:C2}", _accountSummaryModelList.Where(w => w.IsSelected == true).Select(c => c.PaidAmount).Sum());
                    lblBalTotal.Text = String.Format("{0:C2}", _accountSummaryModelList.Where(w => w.IsSelected == true).Select(c => c.Balance).Sum());

                }

                AccountSummaryLoader.IsRunning = false;
                AccountSummaryLoader.IsVisible = false;
            }
            catch (Exception ex)
            {
                AccountSummaryLoader.IsRunning = false;
                AccountSummaryLoader.IsVisible = false;
                var Exception = ex.Message;
                await DisplayAlert("Error", Exception, "OK");
            }
        }


        private void summary_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // An index of -1 means nothing is selected, so no load is started.
                if (acctSummary.SelectedIndex != -1)
                {
                    var selectedYear = acctSummary.Items[acctSummary.SelectedIndex];
                    GenderModel model = (GenderModel)acctSummary.SelectedItem;
                    _acctSummary = model.Name;
                    getDataHandler();
                }
            }

            catch (Exception ex)
            {

                var Exception = ex.Message;
            }

        }






        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var keyword = (sender as SearchBar).Text;

            // Filtering runs on every keystroke as well as when the search button is pressed.
            BindFilterResultstoAccountSummaryList(keyword);
        }

        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var keyword = (sender as SearchBar).Text;

            BindFilterResultstoAccountSummaryList(keyword);

        }




        /// <summary>
        /// A null or empty search restores the full cached list. Otherwise rows are kept whose
        /// InvoiceNumber contains the text, ignoring case, so "ab" matches "INV-AB12". The total
        /// labels are not recomputed for the filtered rows.
        /// </summary>
        private void BindFilterResultstoAccountSummaryList(string searchText = "")
        {
            try
            {
                List<AccountSummaryModel> ListListResult = new List<AccountSummaryModel>();
                // Then IF search isn`t Empty, filter...
                if (!string.IsNullOrEmpty(searchText))
                {

                    foreach (var items in _accountSummaryModelList.Where(i => i.InvoiceNumber.ToLower().Contains(searchText.ToLower())))
                    {
                        ListListResult.Add(items);
                    }
                }
                //ELSE use the full list...
                else
                {
                    ListListResult = _accountSummaryModelList;
                }



                AccountSummary.ItemsSource = ListListResult;


                if (ListListResult.Count() == 0)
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
                var exception = ex.Message;
            }




        }





        protected override bool OnBackButtonPressed()
        {
            // The page pops itself and returns true, so the platform does not also run its own
            // back navigation.
            Navigation.PopAsync();

            return true;
        }





    }
}
