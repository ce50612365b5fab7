/*
 * Shows memberships as a searchable grouped list in which only one group is expanded at a time,
 * and opens a detail page for a chosen item. The full grouped data lives in
 * _membershipGroupModelList. The list view is bound to copies built from it:
 * _expandedMembershipGroupModelList when no search text is set, or a filtered set while searching.
 * Data is fetched on first appearance and on pull-to-refresh. Later appearances only rebind using
 * the last search text. A refresh keeps earlier IsSelected flags by matching group names
 * case-insensitively and item Ids.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Membership
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembershipListPage : ContentPage
    {
        /// <summary>
        /// Null means no data has loaded yet, so OnAppearing fetches instead of rebinding; an empty
        /// fetch result leaves it null.
        /// </summary>
        List<MembershipGroupModel> _membershipGroupModelList = null;
        /// <summary>
        /// Holds one entry per group in the same order as _membershipGroupModelList, so an index
        /// found here also addresses the matching full group.
        /// </summary>
        List<MembershipGroupModel> _expandedMembershipGroupModelList;
        readonly IMembershipBusiness _membershipBusiness;
        /// <summary>
        /// _expandedMembershipgroupName remembers the last tapped group, so a rebuild with
        /// islocalback false can re-open it after refresh or clearing the search.
        /// </summary>
        public string _username, _apiKey, _expandedMembershipgroupName, _searchString;
        /// <summary>
        /// Set while a detail page is being pushed, so a second tap or selection cannot push
        /// another page on top.
        /// </summary>
        bool _userTapped;

        public MembershipListPage(IMembershipBusiness membershipBusiness,
            ICartBusiness cartBusiness)
        {
            InitializeComponent();
            this._membershipBusiness = membershipBusiness;
            _expandedMembershipgroupName = "";
            _searchString = "";
            // Both keys are read with the indexer, so they must already be in Properties or
            // construction throws.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }

        protected override void OnAppearing()
        {
            if (Application.Current.Properties.ContainsKey("MembershipName"))
            {
                searchBar.Placeholder = "Search " + Application.Current.Properties["MembershipName"].ToString() + "...";
            }
            else
            {
                searchBar.Placeholder = "Search Membership...";
            }
            if (_membershipGroupModelList == null)
            {
                GetMembershipListData();
            }
            else
            {
                BindFilterResultstoMembershipList(_searchString);
            }
        }

        private async void GetMembershipListData()
        {
            try
            {
            membershipLoader.IsRunning = true;
            membershipLoader.IsVisible = true;
            var MembershipResults = await _membershipBusiness.GetMembershipList(_username, _apiKey);
            // On an empty result the previous list and binding stay as they were and only the
            // no-records message is shown.
            if (MembershipResults.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                if (_membershipGroupModelList == null)
                {
                    _membershipGroupModelList = MembershipResults.ToList();
                }
                else
                {
                    // For example, if item 7 in group "Gym" was selected before, then item 7 in
                    // the fetched group "GYM" is marked selected too; groups missing from the new
                    // data are skipped.
                    foreach (var groupitem in _membershipGroupModelList)
                    {
                        var targetitem = MembershipResults.Where(c => c.GroupName.ToLower() == groupitem.GroupName.ToLower()).FirstOrDefault();
                        if (targetitem == null)
                        {
                            continue;
                        }
                        foreach (var subitem in groupitem.Where(w => w.IsSelected).ToList())
                        {
                            foreach (var targetsubitem in targetitem.ToList())
                            {
                                if (targetsubitem.Id == subitem.Id)
                                {
                                    targetsubitem.IsSelected = true;
                                }
                            }
                        }
                    }
                    // The fetched objects replace the old ones, so only the IsSelected flags
                    // copied above survive a refresh.
                    _membershipGroupModelList = MembershipResults.ToList();
                }
                noRecordsMessage.IsVisible = false;
                BindFilterResultstoMembershipList(_searchString);
            }
            membershipLoader.IsRunning = false;
            membershipLoader.IsVisible = false;
            MembershipList.IsRefreshing = false;
            }
            catch (Exception ex)
            {
                // Before the alert is shown, the loader and refresh indicator are reset so the
                // page does not stay in a busy state.
                var message = ex.Message;
                membershipLoader.IsRunning = false;
                membershipLoader.IsVisible = false;
                MembershipList.IsRefreshing = false;
                await DisplayAlert("Error", message, "OK");
            }
        }

        private void TapGestureRecognizer_Tapped_GroupHeader(object sender, EventArgs e)
        {
            try
            {
                StackLayout box = (StackLayout)sender;
                // The tapped header is bound to a display copy, so its index is looked up in the
                // display list. While a search filter is bound, its groups are not in that list,
                // IndexOf gives -1 and the tap changes nothing.
                int MembershipHeaderTapped = _expandedMembershipGroupModelList.IndexOf((MembershipGroupModel)box.BindingContext);
                if (MembershipHeaderTapped != -1)
                {
                    // This makes the list an accordion. Opening a closed group collapses all the
                    // others first, while tapping the open group only closes it, because the
                    // toggle below flips it back to false.
                    if (!_membershipGroupModelList[MembershipHeaderTapped].Expanded)
                    {
                        foreach (MembershipGroupModel group in _membershipGroupModelList)
                        {
                            group.Expanded = false;
                        }
                    }
                    _membershipGroupModelList[MembershipHeaderTapped].Expanded = (!_membershipGroupModelList[MembershipHeaderTapped].Expanded);
                    bool currentState = _membershipGroupModelList[MembershipHeaderTapped].Expanded;
                    _expandedMembershipgroupName = _membershipGroupModelList[MembershipHeaderTapped].GroupName;
                    // True stops the name-based re-expansion in UpdateMembershipContentList, which
                    // would otherwise undo a collapse of the remembered group.
                    UpdateMembershipContentList(true);
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

        private void UpdateMembershipContentList(bool islocalback)
        {
            try
            {
                _expandedMembershipGroupModelList = new List<MembershipGroupModel>();
                foreach (MembershipGroupModel groupitem in _membershipGroupModelList)
                {
                    // Only rebuilds that do not come from a header tap re-open the remembered
                    // group. Example: after a refresh, a group named "Gym" that was last tapped is
                    // expanded again.
                    if ((!islocalback) && (_expandedMembershipgroupName == groupitem.GroupName))
                    {
                        groupitem.Expanded = true;
                    }
                    // A single group is always shown expanded, since there is nothing else to
                    // choose between.
                    if (_membershipGroupModelList.Count == 1)
                    {
                        groupitem.Expanded = true;
                    }
                    // GroupCount keeps the full item count even for a collapsed copy that holds no
                    // items.
                    MembershipGroupModel expandedGroupItems = new MembershipGroupModel(groupitem.GroupName, groupitem.Expanded)
                    {
                        GroupCount = groupitem.Count
                    };
                    if (groupitem.Expanded)
                    {
                        foreach (MembershipItemModel menuitem in groupitem)
                        {
                            expandedGroupItems.Add(menuitem);
                        }
                    }
                    _expandedMembershipGroupModelList.Add(expandedGroupItems);
                }
                // A new list instance is assigned each time so the ListView sees a changed
                // ItemsSource and redraws.
                MembershipList.ItemsSource = _expandedMembershipGroupModelList.ToList();
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

        async void MembershipList_ItemSelected(System.Object sender, SelectedItemChangedEventArgs e)
        {
            if (_userTapped) return;

            if (e.SelectedItem == null)
            {
                return;
            }
            if (e.SelectedItem != null)
            {
                _userTapped = true;
                MembershipItemModel _selecteditem = e.SelectedItem as MembershipItemModel;
                // Clearing the selection lets the same row be chosen again later. The resulting
                // null selection event returns at the _userTapped check.
                MembershipList.SelectedItem = null;
                _selecteditem.IsSelected = true;
                await Navigation.PushAsync(new MembershipItemPage(App.Resolve<ICartBusiness>(),
                   App.Resolve<IMembershipBusiness>(), _selecteditem));
                // This runs once the push has completed, not when the detail page is closed.
                _userTapped = false;
            }
        }

        private void BindFilterResultstoMembershipList(string searchText = "")
        {
            if (_membershipGroupModelList == null)
            {
                return;
            }
            // Called from both the search bar and OnAppearing, so the loader is shown for the
            // rebuild whichever path is used.
            membershipLoader.IsRunning = true;
            membershipLoader.IsVisible = true;
            List<MembershipGroupModel> menuFilteredList = new List<MembershipGroupModel>();
            // With search text, groups are rebuilt without expansion and only groups with matches
            // are kept. Empty text goes back to the accordion view.
            if (!string.IsNullOrEmpty(searchText))
            {
                foreach (MembershipGroupModel group in _membershipGroupModelList)
                {
                    MembershipGroupModel tempGroup = new MembershipGroupModel(group.GroupName, false);
                    // This is a case-insensitive substring match, so "yog" matches "Yoga Monthly".
                    var tempList = group.Where(i => i.Name.ToLower().Contains(searchText.ToLower())).ToList();
                    foreach (MembershipItemModel filtereditem in tempList)
                    {
                        tempGroup.Add(filtereditem);
                    }
                    if (tempGroup.Count > 0)
                    {
                        // GroupCount is set to the number of matches, not the group's full size.
                        tempGroup.GroupCount = tempGroup.Count;
                        menuFilteredList.Add(tempGroup);
                    }
                }
                MembershipList.ItemsSource = menuFilteredList.ToList();
                if (menuFilteredList.Count() == 0)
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
                // False lets the remembered group re-open, so clearing the search restores the
                // previously expanded group.
                UpdateMembershipContentList(false);
                if (_membershipGroupModelList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
            }
            membershipLoader.IsRunning = false;
            membershipLoader.IsVisible = false;
        }

        void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            string text = ((SearchBar)sender).Text;
            // Null text is stored as an empty string, so the next OnAppearing rebinds the full
            // accordion view.
            _searchString = text ?? "";
            BindFilterResultstoMembershipList(text);
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string text = ((SearchBar)sender).Text;
            _searchString = text ?? "";
            BindFilterResultstoMembershipList(text);
        }

        async void Book_Clicked(object sender, EventArgs e)
        {
            // Shares the _userTapped guard with row selection, so a Book tap and a row tap cannot
            // both push a page.
            if (_userTapped) return;
            _userTapped = true;
            Label label = (Label)sender;
            MembershipItemModel selecteditem = (MembershipItemModel)label.BindingContext;
            selecteditem.IsSelected = true;
            await Navigation.PushAsync(new MembershipItemPage(App.Resolve<ICartBusiness>(),
                   App.Resolve<IMembershipBusiness>(), selecteditem));

            _userTapped = false;
        }

        void Handle_Refreshing(object sender, System.EventArgs e)
        {
            try
            {
                membershipLoader.IsRunning = false;
                // GetMembershipListData handles its own errors and clears IsRefreshing when it
                // finishes, which ends the pull-to-refresh indicator.
                GetMembershipListData();
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
    }
}
