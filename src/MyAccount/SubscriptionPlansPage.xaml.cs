/*
 * Shows a searchable list of subscription plans for the signed-in customer. The constructor copies
 * the customer name, API key, customer id and provider id from the application's stored
 * properties. Each time the page appears, OnAppearing passes them to the business layer and keeps
 * the returned plans in _subscriptionPlanModelList as the full, unfiltered list. Both search bar
 * events rerun the filter over that cached list, so searching does not call the business layer
 * again. An empty result in either path shows the no-records message instead of an empty list.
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
    public partial class SubscriptionPlansPage : ContentPage
    {
        #region Properties
        private readonly IMyAccountBusiness _myAccountBusiness;
        public string _username, _apiKey, _customerId, _providerId;
        public string _searchString;
        /// <summary>
        /// Full result of the last load; the search filter always starts from this list, not from
        /// what is currently displayed.
        /// </summary>
        List<SubscriptionPlanModel> _subscriptionPlanModelList;
        #endregion

        #region Constructor
        public SubscriptionPlansPage(IMyAccountBusiness myAccountBusiness)
        {
            _myAccountBusiness = myAccountBusiness;
            // Each lookup uses the dictionary indexer, so a key that was never stored throws here
            // and the page cannot be built.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _searchString = "";
            InitializeComponent();
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// This Method will invoke when Page is Appearing
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                subscriptionPlanLoader.IsRunning = true;
                subscriptionPlanLoader.IsVisible = true;

                // Query-string fragment built from the stored ids; for provider 7 and customer 42
                // it is "&providerId=7&customerId=42".
                string customer = "&providerId=" + _providerId + "&customerId=" + _customerId.ToString();

                // Runs on every appearance, so returning to the page reloads the plans and
                // replaces the cached list the filter uses.
                _subscriptionPlanModelList = (await _myAccountBusiness.GetSubscriptionPlanDetails(_username, _apiKey, customer)).ToList();
                SubscriptionPlansList.ItemsSource = _subscriptionPlanModelList;
                if (_subscriptionPlanModelList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }

                subscriptionPlanLoader.IsRunning = false;
                subscriptionPlanLoader.IsVisible = false;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }
        #endregion

        #region Private Events

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The text is null or empty when the bar is cleared; the filter then shows the full
            // list again.
            string filterString = ((SearchBar)sender).Text;
            BindFilterResultstoSubscriptionPlanList(filterString);
        }

        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            string filterString = ((SearchBar)sender).Text;
            BindFilterResultstoSubscriptionPlanList(filterString);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// This method filters the subscription plans by the search text
        /// </summary>
        /// <param name="searchText"></param>
        private void BindFilterResultstoSubscriptionPlanList(string searchText = "")
        {
            try
            {
                List<SubscriptionPlanModel> filterlist = new List<SubscriptionPlanModel>();
                if (!string.IsNullOrEmpty(searchText))
                {
                    // Case-insensitive substring match: "gold" matches "Gold Monthly" because both
                    // sides are lowercased before comparing.
                    foreach (var item in _subscriptionPlanModelList.Where(i => i.ItemName.ToLower().Contains(searchText.ToLower())))
                    {
                        filterlist.Add(item);
                    }
                }
                else
                {
                    // With no search text, the cached list itself is shown rather than a copy.
                    filterlist = _subscriptionPlanModelList;
                }
                SubscriptionPlansList.ItemsSource = filterlist;
                if (filterlist.Count() == 0)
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
                string err = ex.Message;
            }
        }
        #endregion


        #region Protected Methods
        /// <summary>
        /// This protected method is called when the hardware back button is pressed on the device
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // PopAsync is not awaited; returning true tells the platform the press was handled, so
            // it does not run its own back navigation.
            Navigation.PopAsync();
            return true;
        }
        #endregion
    }
}
