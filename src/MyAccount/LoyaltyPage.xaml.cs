/*
 * Shows a customer's loyalty point entries in a list, with a search box and pull-to-refresh. The
 * constructor reads the session values from Application.Current.Properties, and each time the page
 * appears GetLoyaltyPointsList fetches entries through IMyAccountBusiness. The fetched rows are
 * kept in _loyaltyPointsModelList, which the search handlers filter by invoice number without
 * fetching again. Every load and every filter also shows or hides noRecordsMessage, depending on
 * whether the bound list is empty.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class LoyaltyPage : ContentPage
    {
        private readonly IMyAccountBusiness _myAccountBusiness = null;

        public string _username = null;

        public string _apiKey = null;

        public string _customerId = null;

        public string _providerId = null;

        /// <summary>
        /// Full result of the last successful fetch. It stays null until one completes and is the
        /// source that BindFilterResultstoLoyaltyList filters.
        /// </summary>
        private List<LoyaltyPointsModel> _loyaltyPointsModelList = null;

        public LoyaltyPage(IMyAccountBusiness myAccountBusiness)
        {
            _myAccountBusiness = myAccountBusiness;
            // These four keys are read with the indexer, so a missing key throws here and the page
            // is not built. The background key below is optional because it is checked with
            // ContainsKey first.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            InitializeComponent();

            // This must come after InitializeComponent, since bgImage is created by the XAML load.
            if(Application.Current.Properties.ContainsKey("backgroundImageSource"))
                this.bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();

        }

        protected override void OnAppearing()
        {
            // The method is async void and is not awaited, so the page shows at once and the list
            // fills in when the call returns.
            GetLoyaltyPointsList();
        }

        private async void GetLoyaltyPointsList()
        {
            try
            {
                LoyaltyListLoader.IsRunning = true;
                LoyaltyListLoader.IsVisible = true;
                // The condition is passed as a string fragment; for a customer id of 42 it is
                // "&customerId=42".
                var customerIdCondition = "&customerId=" + _customerId;
                var response = await _myAccountBusiness.GetLoyaltyPointsList(_username, _apiKey, customerIdCondition);
                _loyaltyPointsModelList = response.ToList();
                // Each pass overwrites the label, so it ends up showing the LoyaltyPoints of the
                // last entry, or keeps its old text when the response is empty.
                foreach (var item in response)
                {
                    lblloyaltyPoints.Text = "Contoso Loyalty :" + item.LoyaltyPoints;
                }

                if (response.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
                loyaltyList.ItemsSource = _loyaltyPointsModelList;
                // Ends the pull-to-refresh spinner. If the call above throws, the catch below
                // ends it instead.
                loyaltyList.IsRefreshing = false;
                LoyaltyListLoader.IsRunning = false;
                LoyaltyListLoader.IsVisible = false;
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                loyaltyList.IsRefreshing = false;
                LoyaltyListLoader.IsRunning = false;
                LoyaltyListLoader.IsVisible = false;
                await DisplayAlert("Error", "Unable to load loyalty points.", "OK");
            }
        }

        private async void loyaltyList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Clearing SelectedItem raises this event again with a null item, and this check
                // makes that second call do nothing.
                if (e.SelectedItem != null)
                {
                    var selectedLoyalty_Item = e.SelectedItem;
                    loyaltyList.SelectedItem = null;
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var searchText = ((SearchBar)sender).Text;
            BindFilterResultstoLoyaltyList(searchText);
        }

        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var searchText = ((SearchBar)sender).Text;
            BindFilterResultstoLoyaltyList(searchText);
        }

        private void BindFilterResultstoLoyaltyList(string searchText = "")
        {
            try
            {
                List<LoyaltyPointsModel> returnList = new List<LoyaltyPointsModel>();

                if (!string.IsNullOrEmpty(searchText))
                {
                    // The match ignores case and looks for a substring of InvoiceNumber, so "inv"
                    // matches "INV-1001". Null or empty text skips this and binds the whole cached
                    // list.
                    foreach (var i in _loyaltyPointsModelList.Where((LoyaltyPointsModel i) => i.InvoiceNumber.ToLower().Contains(searchText.ToLower())))
                    {
                        returnList.Add(i);
                    }
                }
                else
                {
                    returnList = _loyaltyPointsModelList;
                }

                loyaltyList.ItemsSource = returnList;

                if (returnList.Count() == 0)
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
                var message = ex.Message;
            }
        }

        private void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                this.LoyaltyListLoader.IsRunning = false;
                // This reloads from the service. GetLoyaltyPointsList clears IsRefreshing on both
                // success and failure, which stops the pull-to-refresh spinner.
                GetLoyaltyPointsList();

            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }


    }
}
