/*
 * Shows a searchable list of gift cards for the signed-in customer and opens a detail page when
 * one is picked. The constructor reads the customer name, API key and customer id from the
 * application's stored properties. The first appearance fetches the list through the gift card
 * business service and caches it in _giftCardItemModelList. Later appearances and search text
 * changes only filter that cached list by name, while pull-to-refresh fetches it again.
 * _searchString keeps the last search across appearances, and _userTapped blocks a second
 * navigation while one is in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Xamarin.Forms;
using BaseXamarinApp.Views;
using Xamarin.Essentials;

namespace BaseXamarinApp.Views.GiftCard
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class GIftCardListPage : ContentPage
    {
        /// <summary>
        /// Cached full result of the last fetch; null means not yet loaded, which OnAppearing uses
        /// to choose between fetching and filtering.
        /// </summary>
        public List<GiftCardItemModel> _giftCardItemModelList;
        private readonly IGiftCardBusiness _giftCardBusiness;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _searchString;
        /// <summary>
        /// Set while a detail page push is awaited, so a double tap or a second selection during
        /// the push opens only one page.
        /// </summary>
        private bool _userTapped;
        public GIftCardListPage(IGiftCardBusiness giftCardBusiness)
        {
            _giftCardBusiness = giftCardBusiness;
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            // Empty means no filter, so the first bind shows every card.
            _searchString = "";
            InitializeComponent();
            // The background image is optional; without this key the page keeps whatever its XAML
            // sets.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }

        protected override void OnAppearing()
        {
            // giftCard name constomization
            if (Application.Current.Properties.ContainsKey("GiftcardName"))
            {
                searchBar.Placeholder = "Search " + Application.Current.Properties["GiftcardName"].ToString() + "...";
            }
            else
            {
                searchBar.Placeholder = "Search Gift Card...";
            }

            // Returning from a detail page keeps the cached list and reapplies the saved search
            // instead of calling the service again.
            if (_giftCardItemModelList == null)
            {
                GetGiftcardListData(false);
            }
            else
            {
                BindFilterResultstoGiftCardList(_searchString);
            }
        }
        /// <summary>
        /// async void so event handlers can start it without awaiting; failures are caught here and
        /// shown as an alert, and the loader and refresh spinner are reset on both the success and
        /// error paths.
        /// </summary>
        private async void GetGiftcardListData(bool isRefresh)
        {
            try
            {
            giftCartListLoader.IsRunning = true;
            giftCartListLoader.IsVisible = true;
            // With isRefresh false and a cached list this only rebinds; the refresh path always
            // refetches.
            if (_giftCardItemModelList == null || isRefresh)
            {

                var giftCardPayload = "&customerId=" + _customerId;
                _giftCardItemModelList = (await _giftCardBusiness.GetGiftCardList(_username, _apiKey, giftCardPayload)).ToList();
            }
            GiftCardList.ItemsSource = _giftCardItemModelList.ToList();

            if (_giftCardItemModelList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                noRecordsMessage.IsVisible = false;
            }

            giftCartListLoader.IsRunning = false;
            giftCartListLoader.IsVisible = false;
            GiftCardList.IsRefreshing = false;
            }
            catch (Exception ex)
            {
                var exc = ex.Message;
                giftCartListLoader.IsRunning = false;
                giftCartListLoader.IsVisible = false;
                GiftCardList.IsRefreshing = false;
                await DisplayAlert("Error", exc, "OK");
            }
        }

        private void BindFilterResultstoGiftCardList(string searchText = "")
        {
            // Search events can fire before the first fetch finishes; with no cache there is
            // nothing to filter, so the list is left as it is.
            if (_giftCardItemModelList == null)
            {
                return;
            }
            giftCartListLoader.IsRunning = true;
            giftCartListLoader.IsVisible = true;
            List<GiftCardItemModel> giftCardItemModel = null;

            if (!string.IsNullOrEmpty(searchText))
            {
                // Case-insensitive substring match on Name: searching "bday" matches "BDay Card"
                // because both sides become lowercase, giving "bday card" contains "bday".
                giftCardItemModel = _giftCardItemModelList.Where(i => i.Name.ToLower().Contains(searchText.ToLower())).ToList();
            }
            else
            {
                // Empty or null text shows the whole cached list.
                giftCardItemModel = _giftCardItemModelList;
            }

            GiftCardList.ItemsSource = giftCardItemModel.ToList();
            if (giftCardItemModel.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                noRecordsMessage.IsVisible = false;
            }
            giftCartListLoader.IsRunning = false;
            giftCartListLoader.IsVisible = false;

        }

        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var searchBar = (SearchBar)sender;
            var searchText = searchBar.Text;
            // Null text is stored as empty, so a later OnAppearing shows the full list.
            _searchString = searchText ?? "";
            BindFilterResultstoGiftCardList(searchText);
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var searchBar = (SearchBar)sender;
            var searchText = searchBar.Text;
            _searchString = searchText ?? "";
            BindFilterResultstoGiftCardList(searchText);
        }

        private async void Book_Clicked(object sender, EventArgs e)
        {
            if (_userTapped)
                return;

            _userTapped = true;

            // The label's binding context is the row's gift card, so the tapped label identifies
            // its item.
            var giftCardItemModel = (GiftCardItemModel)((Label)sender).BindingContext;
            giftCardItemModel.IsSelected = true;

            await Navigation.PushAsync(new GiftCardListItemPage(App.Resolve<ICartBusiness>(), giftCardItemModel));
            _userTapped = false;
        }
        private void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                giftCartListLoader.IsRunning = false;
                GetGiftcardListData(true);
            }
            catch (Exception ex)
            {
                var exc = ex.Message;
            }
        }
        private async void GiftCardList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (_userTapped)
                return;

            if (e.SelectedItem != null)
            {
                _userTapped = true;
                var giftCardItemModel = e.SelectedItem as GiftCardItemModel;
                // Clearing the selection lets the same row be chosen again later; the ItemSelected
                // event this raises carries a null item and is ignored by the checks above.
                GiftCardList.SelectedItem = null;
                giftCardItemModel.IsSelected = true;
                await Navigation.PushAsync(new GiftCardListItemPage(App.Resolve<ICartBusiness>(), giftCardItemModel));
                _userTapped = false;
            }
        }
    }
}
