/*
 * Shows the customer's locations as a grouped list, filters it by search text, and saves the
 * picked location as the customer's preference before moving on to the dashboard. The constructor
 * reads credentials from Application.Current.Properties. OnAppearing loads the groups through
 * IAddressBusiness the first time and only rebinds the list after that. _locationsGroupModelList
 * holds the master groups. _expandedLocationGroupModelList is rebuilt from it, one entry per group
 * in the same order, and only expanded groups carry their rows. A pick sends a JSON request,
 * stores the returned id and name in the properties, and pushes DashboardNewPage.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectOrChangeLocationPage : ContentPage
    {
        #region Global Variables

        private readonly IAddressBusiness _addressBusiness;

        /// <summary>
        /// Read once in the constructor with the Properties indexer, which throws if a key is
        /// missing, so these keys must be stored before this page is created.
        /// </summary>
        public string _username, _apiKey, _customerId, _providerId;
        /// <summary>
        /// Blocks a second tap or selection while one is being handled; it is cleared as soon as
        /// SetLocationPreferenceForCustomer reaches its first await.
        /// </summary>
        private bool _userTapped;
        /// <summary>
        /// GroupId of the last group header tapped; UpdateListContentList(false) uses it to expand
        /// that group again.
        /// </summary>
        public string _expandedgroupCode = "";
        public ContactAndHoursModel _contactAndHoursModel;
        /// <summary>
        /// Last search text, applied again in OnAppearing when the user comes back to this page.
        /// </summary>
        public string _locationSearchString = "";
        private List<LocationsGroupModel> _locationsGroupModelList;
        private List<LocationsGroupModel> _expandedLocationGroupModelList;
        /// <summary>
        /// When false the back button is hidden, so the user must pick a location to leave the
        /// page.
        /// </summary>
        private readonly bool _fromDashboardLocationclick;

        #endregion

        #region Constructor

        public SelectOrChangeLocationPage(IAddressBusiness addressBusiness, bool fromDashboardLocationclick = false)
        {
            _addressBusiness = addressBusiness;
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _userTapped = false;
            _fromDashboardLocationclick = fromDashboardLocationclick;
            InitializeComponent();

            if(!_fromDashboardLocationclick)
            {
                NavigationPage.SetHasBackButton(this, false);
            }
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }

        }

        #endregion

        #region Page Appearing

        protected override void OnAppearing()
        {
            // A stored id of "0" means no location is chosen yet, so the default title stays.
            if (Application.Current.Properties.ContainsKey("SelectedLocationId") && Application.Current.Properties["SelectedLocationId"].ToString() != "0")
            {
                pageTitle.Text = "CHANGE YOUR LOCATION PREFERENCE";
            }

            // Only the first appearance calls the service; later appearances rebind the cached
            // list with the current filter.
            if(_locationsGroupModelList == null)
            {
                GetLocations(false);
            }
            else
            {
                BindFilterResultstoLocationList(_locationSearchString);
            }

        }
        private async void GetLocations(bool v)
        {
            selectaLocationListLoader.IsVisible = true;
            selectaLocationListLoader.IsRunning = true;
           
            _locationsGroupModelList = (await _addressBusiness.GetLocationList(_username, _apiKey, "")).ToList();

            if (Application.Current.Properties.ContainsKey("SelectedLocationId"))
            {
                // Collapses every group, then expands only the group that holds the saved location
                // and marks that row selected.
                _locationsGroupModelList.Where(w=>w.Expanded==true).ToList().ForEach(w=>w.Expanded=false);

                foreach (var i in _locationsGroupModelList)
                {
                    if(i.Where(c=>c.LocationId== Application.Current.Properties["SelectedLocationId"].ToString()).Any())
                    {
                        i.Expanded = true;
                        // ToList forces the Select to run, because the setter inside it is the
                        // only thing that marks the row.
                        i.Where(w => w.LocationId == Application.Current.Properties["SelectedLocationId"].ToString()).Select(w => w.IsSelected = true).ToList();
                    }
                }
               
            }

            // The full list is shown briefly; UpdateListContentList below replaces it with the
            // collapsed or expanded view.
            ChosseLocationList.ItemsSource = _locationsGroupModelList.ToList();
            selectaLocationListLoader.IsVisible = false;
            selectaLocationListLoader.IsRunning = false;
            if (_locationsGroupModelList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                noRecordsMessage.IsVisible = false;
            }
            UpdateListContentList(false);

            // Stops the pull-to-refresh spinner once the reload has finished.
            ChosseLocationList.IsRefreshing = false;
        }

        #endregion

        #region Search

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var keyword = ((SearchBar)sender).Text;
            _locationSearchString = keyword ?? "";

            BindFilterResultstoLocationList(keyword);
        }

        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var keyword = ((SearchBar)sender).Text;
            _locationSearchString = keyword ?? "";
            BindFilterResultstoLocationList(keyword);
        }

        #endregion

        #region Bind Search to List

        /// <summary>
        /// Rebuilds groups that hold only the rows whose state name, state code or location name
        /// contains the text, ignoring case. For example, "tx" keeps a row with state code "TX". A
        /// group with no match is dropped, and GroupCount is set to the number of matches. Null or
        /// empty text restores the grouped view from UpdateListContentList.
        /// </summary>
        private void BindFilterResultstoLocationList(string searchText = "")
        {
            if (_locationsGroupModelList == null)
            {
                return;
            }

            List<LocationsGroupModel> filteredLocations = new List<LocationsGroupModel>();

            if (!string.IsNullOrEmpty(searchText))
            {
                foreach (var item in _locationsGroupModelList)
                {
                    var newGroup = new LocationsGroupModel(item.GroupId, item.GroupName, false);
                    foreach (var loc in item.Where(i => i.StateName.ToLower().Contains(searchText.ToLower()) || i.StateCode.ToLower().Contains(searchText.ToLower())
                    || i.LocationName.ToLower().Contains(searchText.ToLower())))
                    {
                        newGroup.Add(loc);
                    }
                    if (newGroup.Count > 0)
                    {
                        newGroup.GroupCount = newGroup.Count;
                        filteredLocations.Add(newGroup);
                    }
                }
                ChosseLocationList.ItemsSource = filteredLocations.ToList();
                if (filteredLocations.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
            }
            else
            {
                UpdateListContentList(false);
                if (_locationsGroupModelList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
            }
        }

        #endregion

        #region Expand and Collapse SelectList Grid

        /// <summary>
        /// Pass islocalback true after a header tap so the tapped group's new state stands. With
        /// false, a group whose GroupId equals _expandedgroupCode is forced open again. For
        /// example, collapsing group B and then calling with false would reopen B.
        /// </summary>
        void UpdateListContentList(bool islocalback)
        {
            try
            {
                _expandedLocationGroupModelList = new List<LocationsGroupModel>();
                foreach (var item in _locationsGroupModelList)
                {
                    if (!islocalback && _expandedgroupCode == item.GroupId)
                    {
                        item.Expanded = true;
                    }

                    var obj = new LocationsGroupModel(item.GroupId, item.GroupName, item.Expanded);
                    // GroupCount takes the full row count even for a collapsed group, whose copy
                    // holds no rows.
                    obj.GroupCount = item.Count;
                    if (item.Expanded)
                    {
                        foreach (var location in item)
                        {
                            obj.Add(location);

                        }
                    }
                    _expandedLocationGroupModelList.Add(obj);
                }
                ChosseLocationList.ItemsSource = _expandedLocationGroupModelList.ToList();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Select the Location Item from List

        private void ChosseLocationList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A tap handled through _userTapped is under way, so this selection is ignored.
            if (_userTapped)
            {
                return;
            }
            if (e.SelectedItem != null)
            {
                _userTapped = true;

                var locationDetails = e.SelectedItem as LocationDetailModel;
                // Clearing SelectedItem fires this handler again with null; the _userTapped check
                // above returns early for it. It also lets the same row be picked again later.
                ChosseLocationList.SelectedItem = null;
                locationDetails.IsSelected = true;

                SetLocationPreferenceForCustomer(locationDetails.LocationId);
                _userTapped = false;
            }
        }
        private async void SetLocationPreferenceForCustomer(string locationId)
        {
            // The request names its operation in requestType and carries the stored credentials
            // along with the chosen location id.
            string myPayload = JsonConvert.SerializeObject(new SetCustomerLocationPreferenceModel { requestType = "setCustomerLocationPreference", apiUsername = _username, apiKey = _apiKey, customerId = _customerId, providerId = _providerId, locationId = locationId });

            var reply = await _addressBusiness.SetLocationPreference(myPayload);

            // Only a reply with a nonzero id and a non-empty name is accepted; in any other case
            // the page stays as it is and shows nothing.
            if (reply != null && reply.LocationId != "0" && reply.LocationName != "")
            {
                Application.Current.Properties["SelectedLocationName"] = reply.LocationName;
                Application.Current.Properties["SelectedLocationId"] = reply.LocationId;
                // Pushes the dashboard instead of popping, so this page stays on the navigation
                // stack under it.
                await Navigation.PushAsync(new DashboardNewPage(App.Resolve<IDashboardBusiness>()));
            }
        }

        private void TapGestureRecognizer_Tapped_SelectLocation(object sender, EventArgs e)
        {
            if (_userTapped)
            {
                return;
            }
            _userTapped = true;
            // The label's BindingContext is the row it is shown in.
            var locationDetails = ((Label)sender).BindingContext as LocationDetailModel;
            locationDetails.IsSelected = true;


            SetLocationPreferenceForCustomer(locationDetails.LocationId);
            _userTapped = false;
        }
        #endregion

        #region Expand Collapse location groups

        private void TapGestureRecognizer_Tapped_GroupHeader(object sender, EventArgs e)
        {

            try
            {
                // The index found in the mirror list also fits the master list, since both hold
                // the same groups in the same order. In the filtered view the header's group is
                // not in the mirror, so IndexOf returns -1 and nothing happens.
                var groupIndex = _expandedLocationGroupModelList.IndexOf(((StackLayout)sender).BindingContext as LocationsGroupModel);
                if (groupIndex != -1)
                {
                    // Expanding a group first collapses all the others, so only one is open at a
                    // time. Tapping an open group just collapses it.
                    if (_locationsGroupModelList[groupIndex].Expanded == false)
                    {
                        foreach (var group in _locationsGroupModelList)
                        {
                            group.Expanded = false;
                        }
                    }
                    _locationsGroupModelList[groupIndex].Expanded = !_locationsGroupModelList[groupIndex].Expanded;

                    _expandedgroupCode = _locationsGroupModelList[groupIndex].GroupId;

                    UpdateListContentList(true);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region List Pull to Refresh

        private void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                selectaLocationListLoader.IsRunning = false;
                GetLocations(true);
            }
            catch (Exception)
            {
            }
        }
        #endregion
        protected override bool OnBackButtonPressed()
        {
            // Returning true stops the default back handling once the page has been popped.
            Navigation.PopAsync();
            return true;

        }
    }
}
