/*
 * Shows the signed-in customer's saved credit cards in a list that can be filtered by name. The
 * constructor caches the customer name, API key, customer id and provider id from the application
 * properties. Each time the page appears, OnAppearing fetches the cards with these values and
 * keeps the result in _CCCardDetailsModelList. Both search bar handlers filter that cached list in
 * memory through BindFilterResultstoCardList, so searching makes no further calls. The
 * noRecordsMessage label is shown whenever the bound list is empty.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CCCardDetailsPage : ContentPage
    {
        private readonly IMyAccountBusiness _myAccountBusiness;
        public string _username;
        public string _apiKey;
        public string _customerId, _providerId;
        public string _searchString;
        private List<CCCardDetailsModel> _CCCardDetailsModelList;

        public CCCardDetailsPage(IMyAccountBusiness myAccountBusiness)
        {
            _myAccountBusiness = myAccountBusiness;
            // Each Properties lookup assumes its key was stored earlier; a missing key throws
            // before InitializeComponent runs.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = (Application.Current.Properties["customerId"]).ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            try
            {
                ccCardDetailsLoader.IsRunning = true;
                ccCardDetailsLoader.IsVisible = true;
                // Builds the query-string suffix passed to the fetch; with provider id 7 and
                // customer id 42 it reads "&providerId=7&customerId=42".
                var customerIdPId = "&providerId=" + _providerId + "&customerId=" + _customerId.ToString();
                // The fetch runs on every appearance, so returning to the page reloads the cards
                // and replaces the cached list.
                _CCCardDetailsModelList = (from i in await _myAccountBusiness.GetCCCardDetailsList(_username, _apiKey,customerIdPId)
                                           select i).ToList();
                this.ccCardDetailsList.ItemsSource = _CCCardDetailsModelList;
                if (_CCCardDetailsModelList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                { noRecordsMessage.IsVisible = false; }
                ccCardDetailsLoader.IsRunning = false;
                ccCardDetailsLoader.IsVisible = false;
            }
            catch (Exception ex)
            {
                // Any failure ends up here, and the steps after the throwing line are skipped. If
                // the fetch throws, the spinner is stopped here and the list is set to empty.
                var message = ex.Message;
                ccCardDetailsLoader.IsRunning = false;
                ccCardDetailsLoader.IsVisible = false;
                // When a reload fails, the list from an earlier successful load is kept and still
                // shown; only a failure before any load binds an empty list.
                if (_CCCardDetailsModelList == null)
                {
                    _CCCardDetailsModelList = new List<CCCardDetailsModel>();
                    this.ccCardDetailsList.ItemsSource = _CCCardDetailsModelList;
                    noRecordsMessage.IsVisible = true;
                }
                await DisplayAlert("Error", message, "OK");
            }
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var searchText = ((SearchBar)sender).Text;
            BindFilterResultstoCardList(searchText);
        }

        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var searchText = ((SearchBar)sender).Text;
            BindFilterResultstoCardList(searchText);
        }

        /// <summary>
        /// Matches are case-insensitive substrings of the card holder's name, so "ann" keeps "Anna
        /// Smith"; a null or empty search binds the full cached list itself rather than a copy.
        /// </summary>
        private void BindFilterResultstoCardList(string searchText = "")
        {
            List<CCCardDetailsModel> popularList = new List<CCCardDetailsModel>();
            try
            {
                if (!String.IsNullOrEmpty(searchText))
                {
                    foreach (var i in _CCCardDetailsModelList.Where(i => i.CardHoldersName.ToLower().Contains(searchText.ToLower())))
                    {
                        popularList.Add(i);
                    }
                }
                else
                { popularList = _CCCardDetailsModelList; }

                this.ccCardDetailsList.ItemsSource = popularList;
                if (popularList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                { noRecordsMessage.IsVisible = false; }

            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        } protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page is popped only by this
            // explicit PopAsync, which is not awaited.
            Navigation.PopAsync();
            return true;
        }
    }
}
