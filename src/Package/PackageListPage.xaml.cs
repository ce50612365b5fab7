/*
 * Loads package groups once from the package business layer, using the customer name and API key
 * stored in the application properties, and shows them as a grouped list in which only expanded
 * groups carry their items. _packageGroupModelList holds the fetched groups and their Expanded
 * flags. UpdatePackageContentList rebuilds display copies from it, and header taps map a display
 * copy back to its source group by position. The last search text is kept so that returning to the
 * page applies the filter again. Both row selection and the Book label push an item page, and
 * _userTapped lets only one push run at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseXamarinApp.Business;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BaseXamarinApp.Model;
using Unity;
using System.Drawing;
using Image = Xamarin.Forms.Image;

namespace BaseXamarinApp.Views.Package
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackageListPage : ContentPage
    {
        /// <summary>
        /// Full fetched data; null until the first load, which OnAppearing checks to decide whether
        /// to fetch.
        /// </summary>
        List<PackageGroupModel> _packageGroupModelList;
        /// <summary>
        /// Display copies in the same order and count as _packageGroupModelList, so an index into
        /// one is valid for the other.
        /// </summary>
        List<PackageGroupModel> _expandedPackageGroupModelList;
        private readonly IPackageBusiness _packageBusiness;

        public string _username;
        public string _apiKey;
        public int _expandedPackagegroupId;
        public string _expandedPackagegroupName;
        public string _searchString;
        /// <summary>
        /// True while a navigation push is awaited; repeated taps are ignored until PushAsync
        /// completes.
        /// </summary>
        private bool _userTapped = false;

        public PackageListPage(IPackageBusiness packageBusiness)
        {
            InitializeComponent();
           
            _expandedPackagegroupId = 0;
            _expandedPackagegroupName = "";
            _searchString = "";

            _packageBusiness = packageBusiness;

            // These keys must already be set before the page is built, because the indexer throws
            // when a key is missing.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }       

        protected override void OnAppearing()
        {
            if (Application.Current.Properties.ContainsKey("PackageName"))
            {
                searchBar.Placeholder = "Search " + Application.Current.Properties["PackageName"].ToString() + "...";
            }
            else
            {
                searchBar.Placeholder = "Search Package";
            }
            // The first appearance fetches; later appearances, such as after coming back from an
            // item page, reuse the cached groups and apply the stored search again.
            if (_packageGroupModelList == null)
            {
                GetPackageListData(false);
            }
            else
            {
                BindFilterResultstoPackageList(_searchString);

            }

        }

        /// <summary>
        /// isRefresh forces a new fetch even when groups are already cached.
        /// </summary>
        private async void GetPackageListData(bool isRefresh)
        {
            packageListLoader.IsRunning = true;
            packageListLoader.IsVisible = true;
            if (_packageGroupModelList == null || isRefresh == true)
            {
                _packageGroupModelList = (await _packageBusiness.GetPackageList(_username, _apiKey)).ToList();
            }

            if (_packageGroupModelList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                noRecordsMessage.IsVisible = false;
            }
            // false lets the group named in _expandedPackagegroupName reopen after a reload.
            UpdatePackageContentList(false);
            packageListLoader.IsRunning = false;
            packageListLoader.IsVisible = false;
            // Ends the pull-to-refresh spinner started by the list.
            PackageList.IsRefreshing = false;
        }

        private void TapGestureRecognizer_Tapped_GroupHeader(object sender, EventArgs e)
        {
            try
            {
                // The header's BindingContext is a display copy, so it is found in the display
                // list, and its position is then used on the source list.
                int pIndex = _expandedPackageGroupModelList.IndexOf((sender as StackLayout).BindingContext as PackageGroupModel);
                if (pIndex != -1)
                {
                    // Accordion rule: opening a group first collapses all the others, while
                    // closing one only toggles it. With A open, tapping B closes A and opens B;
                    // tapping B again closes B.
                    if (!_packageGroupModelList[pIndex].Expanded)
                    {
                        foreach (PackageGroupModel pgmodel in _packageGroupModelList)
                        {
                            pgmodel.Expanded = false;
                        }
                    }

                    _packageGroupModelList[pIndex].Expanded = !_packageGroupModelList[pIndex].Expanded;


                    var isCatExpand = _packageGroupModelList[pIndex].Expanded;

                    // Recorded whether this tap opened or closed the group; a later reload with
                    // islocalback false sets the group with this name as expanded.
                    _expandedPackagegroupName = _packageGroupModelList[pIndex].GroupName;

                    // true keeps the stored name from undoing this toggle, because a group just
                    // collapsed would otherwise match the name and reopen.
                    UpdatePackageContentList(true);
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }
            //Expand/Unexpand package group
        }

        void UpdatePackageContentList(bool islocalback)
        {
            try
            {
                _expandedPackageGroupModelList = new List<PackageGroupModel>();
                foreach (PackageGroupModel pkgGrp in _packageGroupModelList)
                {
                    if (islocalback == false)
                    {
                        if (_expandedPackagegroupName == pkgGrp.GroupName)
                        {
                            pkgGrp.Expanded = true;
                        }
                    }

                    // A lone group is always shown expanded, so tapping its header cannot collapse
                    // it.
                    if (_packageGroupModelList.Count == 1)
                    {
                        pkgGrp.Expanded = true;
                    }

                    var isPkggrpExpand = pkgGrp.Expanded;

                    PackageGroupModel newPkgItem = new PackageGroupModel(pkgGrp.GroupName, pkgGrp.Expanded);

                    // Carries the full item count, so a collapsed header, whose copy holds no
                    // items, can still report its size.
                    newPkgItem.GroupCount = pkgGrp.Count;
                    //fill package list as per packagegroup expand status
                    if (isPkggrpExpand == true)
                    {
                        foreach (PackageItemModel pkgItem in pkgGrp)
                        {
                            newPkgItem.Add(pkgItem);
                        }
                    }
                    _expandedPackageGroupModelList.Add(newPkgItem);
                }
                PackageList.ItemsSource = _expandedPackageGroupModelList.ToList();
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>()));
        }

        /// <summary>
        /// Opens the item page for a tapped row.
        /// </summary>
        private async void PackageList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (_userTapped == true)
            {
                return;
            }

            if (e.SelectedItem == null)
                return;
            if (e.SelectedItem != null)
            {
                _userTapped = true;
                var pkgobj = e.SelectedItem as PackageItemModel;
                // Clearing the selection raises this event again with null, which the null check
                // above ignores, and it lets the same row be chosen again.
                PackageList.SelectedItem = null;
                pkgobj.IsSelected = true;
                await Navigation.PushAsync(new PackageItemPage(App.Resolve<IPackageBusiness>(), pkgobj));
                _userTapped = false;
            }
        }

        private void BindFilterResultstoPackageList(string searchText = "")
        {
            packageListLoader.IsRunning = true;
            packageListLoader.IsVisible = true;

            List<PackageGroupModel> filteredList = new List<PackageGroupModel>();
            // Nothing has been loaded yet, so there is nothing to filter.
            if (_packageGroupModelList == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(searchText))
            {

                foreach (PackageGroupModel pkgGrp in _packageGroupModelList)
                {
                    // Matches go into a fresh collapsed copy, which leaves the cached groups and
                    // their Expanded flags untouched.
                    PackageGroupModel newPkgRow = new PackageGroupModel(pkgGrp.GroupName, false);

                    // Case-insensitive substring match through ToLower; for example, "spa" matches
                    // "Day Spa".
                    foreach (PackageItemModel pkgItem in pkgGrp.Where(i => i.Name.ToLower().Contains(searchText.ToLower())))
                    {
                        newPkgRow.Add(pkgItem);
                    }

                    // Groups with no match are dropped, and GroupCount here is the number of
                    // matches, not the full group size.
                    if (newPkgRow.Count > 0)
                    {
                        newPkgRow.GroupCount = newPkgRow.Count;
                        filteredList.Add(newPkgRow);
                    }
                }
                PackageList.ItemsSource = filteredList?.ToList();
                if (filteredList.Count() == 0)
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
                // An empty search returns to the normal expand/collapse view.
                UpdatePackageContentList(false);
                if (_packageGroupModelList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
            }
            packageListLoader.IsRunning = false;
            packageListLoader.IsVisible = false;
        }

        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            // A null Text counts as empty, which shows the unfiltered list.
            string search = ((SearchBar)sender).Text ?? "";
            _searchString = search.ToString();
            BindFilterResultstoPackageList(search);
        }

        /// <summary>
        /// Filters on every keystroke, so clearing the box restores the full list right away.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string search = ((SearchBar)sender).Text ?? "";
            _searchString = search.ToString();
            BindFilterResultstoPackageList(search);
        }


        /// <summary>
        /// The Book label sits inside a row, and its BindingContext is that row's item.
        /// </summary>
        private async void Book_Clicked(object sender, EventArgs e)
        {
            if (_userTapped == true)
            {
                return;
            }
            else
            {
                _userTapped = true;
                var pkgObj = (PackageItemModel)((Label)sender).BindingContext;

                pkgObj.IsSelected = true;
                await Navigation.PushAsync(new PackageItemPage(App.Resolve<IPackageBusiness>(), pkgObj));
                _userTapped = false;
            }
        }

        private void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                // Stops the activity indicator before the reload, which shows it again and hides
                // both it and the refresh spinner when it finishes.
                packageListLoader.IsRunning = false;
                GetPackageListData(true);
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }
        }

    }
}
