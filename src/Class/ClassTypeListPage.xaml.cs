/*
 * Loads the customer's class types from the class service and shows them in a list, with a loader
 * while it waits and a message when nothing matches. The page opening, each change of search text
 * and pull-to-refresh all go through GetClassType, which fetches the full list again each time and
 * then filters it by name. A request counter makes sure only the newest of several overlapping
 * loads updates the page.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BaseXamarinApp.Views.Class
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassTypeListPage : ContentPage
    {
        private readonly IClassBusiness _classBusiness;
        IEnumerable<ClassTypeModel> _classTypeModelList;
        /// <summary>
        /// Each GetClassType call increments this and keeps its own copy, so a slower older
        /// response, such as one for search "ab" arriving after "abc", is dropped instead of
        /// overwriting newer results.
        /// </summary>
        private int _classTypeRequestId;
        private readonly ICartBusiness _cartBusiness;
        public string _username;
        public string _apiKey;

        public string _customerId;

        public ClassTypeListPage(IClassBusiness classBusiness, ICartBusiness cartBusiness)
        {
            _classBusiness = classBusiness;
            _cartBusiness = cartBusiness;
            // The keys CustomerName, apiKey and customerId must already be in
            // Application.Current.Properties, since the dictionary indexer throws if one is
            // missing.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            GetClassType();
        }

        private async void GetClassType(string searchText = null)
        {

            classTypeLoader.IsVisible = true;
            classTypeLoader.IsRunning = true;

            var requestId = ++_classTypeRequestId;
            IEnumerable<ClassTypeModel> result;
            try
            {
                // ToList reads the service result once, so the filter, Count and ToList below work
                // on memory instead of enumerating it again.
                result = (await _classBusiness.GetClassType(_username, _apiKey)).ToList();
            }
            catch (Exception)
            {
                // On failure only the newest request hides the loader, and the list keeps whatever
                // it showed before.
                if (requestId == _classTypeRequestId)
                {
                    classTypeLoader.IsVisible = false;
                    classTypeLoader.IsRunning = false;
                    classTypeList.IsRefreshing = false;
                }
                return;
            }
            if (requestId != _classTypeRequestId)
            {
                return;
            }
            _classTypeModelList = result;
            if (!string.IsNullOrEmpty(searchText))
            {
                // Lowering both sides gives a case-insensitive substring match, so "Yoga" matches
                // the search "yO".
                _classTypeModelList = _classTypeModelList.Where(c => c.Name.ToLower().Contains(searchText.ToLower()));
            }

            if (_classTypeModelList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
                classTypeList.ItemsSource = null;
            }
            else
            {
                noRecordsMessage.IsVisible = false;
                classTypeList.ItemsSource = _classTypeModelList.ToList();
            }

            classTypeLoader.IsVisible = false;
            classTypeLoader.IsRunning = false;
            classTypeList.IsRefreshing = false;

        }


        private void classTypeList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
            }
        }

        private void searchBar_SearchButtonPressed(object sender, System.EventArgs e)
        {

        }

        private void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txt = ((SearchBar)sender).Text;
            // Every keystroke starts a new fetch, and clearing the box passes empty text, which
            // shows the whole list.
            this.GetClassType(txt);
        }

        void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                classTypeLoader.IsRunning = false;
                // Refresh reloads without the search bar text, so any filter is dropped.
                this.GetClassType();
            }
            catch (Exception ex)
            {
                string qq = ex.Message;

            }
        }

    }
}
