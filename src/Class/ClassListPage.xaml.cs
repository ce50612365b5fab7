/*
 * Shows the customer's classes as a list of collapsible groups and lets them search, refresh and
 * open a class to book it. On first appearance GetClassData loads the groups from the API into
 * _classGroupModelList. UpdateListContentList then builds display copies of those groups, and only
 * the expanded copies carry their items. Search builds filtered copies instead, and a header tap
 * toggles which group is open. Selecting or tapping a class checks the customer's memberships,
 * then either shows a membership popup, shows an access-code popup, or pushes ClassItemPage.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.Appointment;
using BaseXamarinApp.Views.Membership;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Class
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassListPage : ContentPage
    {
        private readonly IClassBusiness _classBusiness;
        private readonly ICartBusiness _cartBusiness;
        /// <summary>
        /// Full class data from the API, one group per entry. Its Expanded flags persist between
        /// rebuilds, and its order matches _expandedClassGroupModelList index for index.
        /// </summary>
        private List<ClassGroupModel> _classGroupModelList;
        /// <summary>
        /// Display copies built by UpdateListContentList, in the same order as
        /// _classGroupModelList, so the header tap handler can use one index for both lists.
        /// </summary>
        private List<ClassGroupModel> _expandedClassGroupModelList;
        public string _username;
        public string _apiKey;
        public string _customerId;
        /// <summary>
        /// GroupId of the last header tapped. A non-header rebuild re-expands the group with this
        /// id; 0 is the starting value.
        /// </summary>
        public int _expandedgroupId;
        /// <summary>
        /// Readonly and set only to null in the constructor, so GetClassData sends no class type
        /// filter.
        /// </summary>
        private readonly ClassTypeModel _classTypeModel;
        public string _searchString;
        /// <summary>
        /// Memberships the customer holds, refetched on every appearance and matched by
        /// MembershipId against a class's access items.
        /// </summary>
        private List<MembershipByCustomerIdModel> _membershipByCustomerIdModelList;
        internal string srviceForms;
        /// <summary>
        /// Set while a selection or booking tap is being handled, so repeated taps are ignored.
        /// </summary>
        private bool _userTapped;
        /// <summary>
        /// Result of the membership match for the current tap, reset at the start of each handler.
        /// </summary>
        private bool ismemberId;
        string alertMessage = "This class requires membership to book. If you are a member, please purchase before booking this class.";
        /// <summary>
        /// Reads the session values by indexer, so the CustomerName, apiKey and customerId keys
        /// must already exist in Application.Current.Properties or construction throws.
        /// </summary>
        public ClassListPage(IClassBusiness classBusiness, ICartBusiness cartBusiness)
        {
            _classBusiness = classBusiness;
            _cartBusiness = cartBusiness;
            _classTypeModel = null;
            _expandedgroupId = 0;
            _searchString = "";
            InitializeComponent();
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();

            // Load Background Image
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
            // Sets the default culture for threads in the app domain to en-US, not only for this
            // page.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("en-US");
        }

        /// <summary>
        /// Sets the search placeholder, then loads data on first appearance or reapplies the
        /// current search on return, so a filter typed before navigating away is still shown.
        /// </summary>
        protected override void OnAppearing()
        {
            if (Application.Current.Properties.ContainsKey("ClassName"))
            {
                searchBar.Placeholder = ("Search " + Application.Current.Properties["ClassName"].ToString() + "...").ToUpper();
            }else
            {
                searchBar.Placeholder = "Search Class...";
            }

            // do not pull if filtered / other actions on the same page
            if (_classGroupModelList == null)
            {
                // GetClassData is async void, so the membership fetch below starts without waiting
                // for the class list.
                GetClassData(false); // Load data from API
            }
            else
            {
                BindFilterResultstoClassList(_searchString);
            }
            // Runs on every appearance, so memberships bought on the membership page are picked up
            // when the user comes back.
            getMembershipByCustomerIdModel();
        }

        /// <summary>
        /// Shows the loader, fetches the groups, sets the no-records message and rebuilds the
        /// grouped view. It does not reapply _searchString, so a refresh shows the unfiltered list.
        /// </summary>
        private async void GetClassData(bool isRefresh)
        {
            // Fetches only when no list is held yet or a pull-to-refresh asked for it; otherwise
            // the held list is only redisplayed.
            if (_classGroupModelList == null | isRefresh)
            {
                classListLoader.IsRunning = true;
                classListLoader.IsVisible = true;

                // With a class type whose Id is 5 this would be "&classTypeId=5"; with no type it
                // is empty.
                var criteria = _classTypeModel != null ? "&classTypeId=" + _classTypeModel.Id.ToString() : "";

                IEnumerable<ClassGroupModel> classGroupModelList = await _classBusiness.GetClassList(_username, _apiKey, criteria); // Get data from API
                _classGroupModelList = classGroupModelList.ToList();

                classListLoader.IsRunning = false;
                classListLoader.IsVisible = false;
            }

            if (_classGroupModelList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                noRecordsMessage.IsVisible = false;
            }

            // false lets the group whose id matches _expandedgroupId reopen after a reload.
            UpdateListContentList(false);

            // Ends the pull-to-refresh spinner started by the list.
            ClassList.IsRefreshing = false;
        }

        /// <summary>
        /// Pushes the access-code popup. The lambda captures the selected item so the callback
        /// knows which class to open.
        /// </summary>
        private async void ShowAccessPopup(ClassItemModel selectedClassItem)
        {
            var check = new PopupView(selectedClassItem);
            // The popup reports true or false through this event; only true leads to navigation.
            check.CallbackEvent += (sender, isPopupdone) => CallbackMethod(selectedClassItem, isPopupdone);

            await PopupNavigation.Instance.PushAsync(check, true);
        }

        /// <summary>
        /// On success marks the item as granted access before pushing ClassItemPage; a false result
        /// leaves the user on the list.
        /// </summary>
        private async void CallbackMethod(ClassItemModel selectedClassItem, Boolean isPopupdone)
        {
            if (isPopupdone)
            {
                selectedClassItem.IsGrantAccess = true;

                // Create Navigation Target
                var classItemPage = new ClassItemPage(App.Resolve<IClassBusiness>(), selectedClassItem, "");

                // Navigate
                await Navigation.PushAsync(classItemPage);
            }
        }

        /// <summary>
        /// Resets the list to empty before fetching. If the call throws, the list stays empty and
        /// any class with membership access items shows the membership popup. A tap made before the
        /// fetch finishes also sees the empty list.
        /// </summary>
        private async void getMembershipByCustomerIdModel()
        {
            try
            {
                _membershipByCustomerIdModelList = new List<MembershipByCustomerIdModel>();
                var criteria = "&customerId=" + Application.Current.Properties["customerId"].ToString();
                _membershipByCustomerIdModelList = (await _classBusiness.GetMembershipByCustomerId(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), criteria)).ToList();
            }
            catch (Exception e)
            {
                string msg = e.Message;
            }
        }

        /// <summary>
        /// The parameter hides the field of the same name; callers pass that field's text.
        /// </summary>
        private async void ShowMembershipPopup(string alertMessage)
        {
            try
            {
                var check = new MembershipPopupView(alertMessage);
                check.MemberShipCallbackEvent += (sender, isPopupdone) => MemberShipCallbackMethod(isPopupdone);
                await PopupNavigation.Instance.PushAsync(check, true);
            }
            catch (Exception e)
            {
                string msg = e.Message;
            }
        }
        /// <summary>
        /// A true result from the membership popup pushes the membership list page so the user can
        /// buy one.
        /// </summary>
        private async void MemberShipCallbackMethod(Boolean isPopupdone)
        {
            try
            {
                if (isPopupdone)
                {
                    await Navigation.PushAsync(new MembershipListPage(App.Resolve<IMembershipBusiness>(), App.Resolve<ICartBusiness>()));
                }
            }
            catch (Exception e)
            {
                string msg = e.Message;
            }
        }

        /// <summary>
        /// Handles a list row selection with the same membership and capacity rules as the Book
        /// label tap.
        /// </summary>
        private async void ClassList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                ismemberId = false;
                // This guard stops a second tap from starting another popup or navigation while
                // one is in progress. It is reset after the awaited navigation returns, or when an
                // exception is caught.
                if (_userTapped) return;

                // Clearing the selection raises this event again with a null item, and this check
                // skips it.
                if (e.SelectedItem != null)
                {
                    _userTapped = true;

                    // Set selected item
                    ClassItemModel selectedClassItem = (ClassItemModel)e.SelectedItem;
                    // Clears the selection so the same row can be selected again later.
                    ClassList.SelectedItem = null;
                    selectedClassItem.IsSelected = true;
                    srviceForms = selectedClassItem.Forms.ToString();

                    // A null MembershipAccessItems means the class needs no membership and goes
                    // straight to the capacity check.
                    if (selectedClassItem.MembershipAccessItems != null )
                    {
                        // Outer loop over the customer's memberships, inner loop over the class's
                        // access items. A match breaks the inner loop, and the block below then
                        // routes once and breaks the outer loop.
                        for (int j = 0; j < _membershipByCustomerIdModelList.Count; j++)
                        {
                            for (int i = 0; i < selectedClassItem.MembershipAccessItems.Count; i++)
                            {
                                if (_membershipByCustomerIdModelList[j].MembershipId == selectedClassItem.MembershipAccessItems[i].memberShipItemId)
                                {
                                    ismemberId = true;
                                    break;
                                }
                            }
                            // For example, if the customer holds memberships 3 and 7 and the class
                            // accepts 7, the first pass finds no match and the second sets the
                            // flag and routes.
                            if (ismemberId)
                            {
                                // A class opens only if it has space, or is full but has a wait
                                // list requirement; otherwise the tap does nothing.
                                if (selectedClassItem.IsClassNotFull || (selectedClassItem.IsClassFull && selectedClassItem.WaitListRequirement))
                                {
                                    if (!String.IsNullOrEmpty(selectedClassItem.AccessCode))
                                    {
                                        // Show popup
                                        ShowAccessPopup(selectedClassItem);
                                    }
                                    else
                                    {
                                        // Create Navigation Target
                                        var classItemPage = new ClassItemPage(App.Resolve<IClassBusiness>(), selectedClassItem, "");

                                        // Navigate
                                        await Navigation.PushAsync(classItemPage);
                                    }
                                }
                                break;
                            }
                        }
                        // Reached with no match, including when the customer's membership list is
                        // empty.
                        if (!ismemberId)
                        {
                            ShowMembershipPopup(alertMessage);
                        }
                    }
                    else
                    {
                        if (selectedClassItem.IsClassNotFull || (selectedClassItem.IsClassFull && selectedClassItem.WaitListRequirement))
                        {
                            if (!String.IsNullOrEmpty(selectedClassItem.AccessCode))
                            {
                                // Show popup
                                ShowAccessPopup(selectedClassItem);
                            }
                            else
                            {
                                // Create Navigation Target
                                var classItemPage = new ClassItemPage(App.Resolve<IClassBusiness>(), selectedClassItem, "");

                                // Navigate
                                await Navigation.PushAsync(classItemPage);
                            }
                        }
                    }

                    

                    // ShowAccessPopup and ShowMembershipPopup are async void, so in those branches
                    // the guard is released as soon as the popup is pushed, not when it closes.
                    _userTapped = false;
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                _userTapped = false;
            }
        }

        /// <summary>
        /// Saves the text so OnAppearing can reapply it, then filters.
        /// </summary>
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            SearchBar searchBar = (SearchBar)sender;
            string searchText = searchBar.Text;
            // A null text is stored as empty so the saved filter is never null.
            _searchString = searchText ?? "";
            BindFilterResultstoClassList(searchText);
        }

        /// <summary>
        /// With text, shows only groups holding matching items; without text, shows the normal
        /// grouped view. Returns early if no data has loaded yet.
        /// </summary>
        private void BindFilterResultstoClassList(string searchText = "")
        {
            if (_classGroupModelList == null)
            {
                return;
            }

            // record found
            List<ClassGroupModel> searchResult = new List<ClassGroupModel>();

            // Matching is a case-insensitive substring test on item names.
            if (!string.IsNullOrEmpty(searchText))
            {
                foreach (ClassGroupModel classGroup in _classGroupModelList)
                {
                    // Filtered groups are fresh copies marked not expanded, but they still carry
                    // their matching items, so every match is visible.
                    ClassGroupModel currGroup = new ClassGroupModel(classGroup.GroupId, classGroup.GroupName, false);
                    // For example, the text "yo" keeps "Yoga Flow" in its group and drops a group
                    // with no name containing "yo".
                    foreach (ClassItemModel classItem in classGroup.Where(i => i.Name.ToLower().Contains(searchText.ToLower())))
                    {
                        currGroup.Add(classItem);
                    }

                    if (currGroup.Count > 0)
                    {
                        // GroupCount here counts only the matches, not the whole group.
                        currGroup.GroupCount = currGroup.Count;
                        searchResult.Add(currGroup);
                    }

                }
                // The filtered copies are not stored in _expandedClassGroupModelList, so a header
                // tap on them finds no index and changes nothing.
                ClassList.ItemsSource = searchResult.ToList();

                // Show record found message
                if (searchResult.Count() == 0)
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
                // Empty text restores the grouped view with the remembered group reopened.
                UpdateListContentList(false);

                // Show record found message
                if (_classGroupModelList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Filters on every keystroke, the same way as the search button.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            SearchBar searchBar = (SearchBar)sender;
            string searchText = searchBar.Text;
            _searchString = searchText ?? "";
            BindFilterResultstoClassList(searchText);
        }

        /// <summary>
        /// Handles the Book label tap. It applies the same rules as row selection, but takes the
        /// class from the label's BindingContext and leaves the list selection alone.
        /// </summary>
        private async void TapGestureRecognizer_Tapped_BookClass(object sender, EventArgs e)
        {
            try
            {
                ismemberId = false;
                if (_userTapped) return;

                _userTapped = true;

                // Set selected item
                Label label = (Label)sender;
                // The label's BindingContext must be a ClassItemModel, or the cast throws and is
                // caught below.
                ClassItemModel selectedClassItem = (ClassItemModel)label.BindingContext;
                selectedClassItem.IsSelected = true;

                if (selectedClassItem.MembershipAccessItems != null)
                {
                    for (int j = 0; j < _membershipByCustomerIdModelList.Count; j++)
                    {
                        for (int i = 0; i < selectedClassItem.MembershipAccessItems.Count; i++)
                        {
                            if (_membershipByCustomerIdModelList[j].MembershipId == selectedClassItem.MembershipAccessItems[i].memberShipItemId)
                            {
                                ismemberId = true;
                                break;
                            }
                        }
                        if (ismemberId)
                        {
                            if (selectedClassItem.IsClassNotFull || (selectedClassItem.IsClassFull && selectedClassItem.WaitListRequirement))
                            {
                                if (!String.IsNullOrEmpty(selectedClassItem.AccessCode))
                                {
                                    // Show popup
                                    ShowAccessPopup(selectedClassItem);
                                }
                                else
                                {
                                    // Create Navigation Target
                                    var classItemPage = new ClassItemPage(App.Resolve<IClassBusiness>(), selectedClassItem, "");

                                    // Navigate
                                    await Navigation.PushAsync(classItemPage);
                                }
                            }
                            break;
                        }
                    }
                    // No matching membership was found, so the user is offered to buy one.
                    if (!ismemberId)
                    {
                        ShowMembershipPopup(alertMessage);
                    }
                }
                else
                {
                    if (selectedClassItem.IsClassNotFull || (selectedClassItem.IsClassFull && selectedClassItem.WaitListRequirement))
                    {
                        if (!String.IsNullOrEmpty(selectedClassItem.AccessCode))
                        {
                            // Show popup
                            ShowAccessPopup(selectedClassItem);
                        }
                        else
                        {
                            // Create Navigation Target
                            var classItemPage = new ClassItemPage(App.Resolve<IClassBusiness>(), selectedClassItem, "");

                            // Navigate
                            await Navigation.PushAsync(classItemPage);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }

            // Placed after the try/catch so the guard is released on both success and failure.
            _userTapped = false;
        }

        /// <summary>
        /// Rebuilds the displayed groups from _classGroupModelList: each group becomes a header
        /// copy, and items are added only for expanded groups. islocalback is true when called from
        /// a header tap, where Expanded was already set and must not be overridden.
        /// </summary>
        private void UpdateListContentList(Boolean islocalback)
        {
            try
            {
                _expandedClassGroupModelList = new List<ClassGroupModel>();

                foreach (ClassGroupModel classGroup in _classGroupModelList)
                {
                    // Load Last Opened
                    if (islocalback == false && _expandedgroupId == classGroup.GroupId)
                    {
                        // Reopens the remembered group after a reload, return or cleared search.
                        classGroup.Expanded = true;
                    }

                    // A single group is always opened, since there is nothing else to choose.
                    if (_classGroupModelList.Count == 1)
                    {
                        classGroup.Expanded = true; // If theres only 1 thing in the list
                    }

                    // Add group header
                    ClassGroupModel currentGroup = new ClassGroupModel(classGroup.GroupId, classGroup.GroupName, classGroup.Expanded);
                    // The header shows the full item count even when the group is collapsed and
                    // the copy holds no items.
                    currentGroup.GroupCount = classGroup.Count;

                    // Add child item if expanded
                    if (classGroup.Expanded)
                    {
                        foreach (ClassItemModel classItem in classGroup)
                        {
                            currentGroup.Add(classItem);
                        }
                    }

                    // Add to output array
                    _expandedClassGroupModelList.Add(currentGroup);
                }

                // Update source
                ClassList.ItemsSource = _expandedClassGroupModelList.ToList();
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
        }

        /// <summary>
        /// Maps the tapped header to its source group by position, then toggles it so that at most
        /// one group is open.
        /// </summary>
        private void TapGestureRecognizer_Tapped_GroupHeader(object sender, EventArgs e)
        {
            try
            {
                // Get Source
                StackLayout senderLabel = (StackLayout)sender;
                // The tapped layout's BindingContext is the display copy from
                // _expandedClassGroupModelList.
                ClassGroupModel item = (ClassGroupModel)senderLabel.BindingContext;
                
                // Check If Already Expanded Before
                int indexSource = _expandedClassGroupModelList.IndexOf(item);
                
                // Navigate to
                if (indexSource != -1)
                {
                    // Opening a closed group first closes all others. With A open and B tapped, A
                    // closes and B opens. Tapping B again closes it and leaves none open.
                    if(_classGroupModelList[indexSource].Expanded == false)
                    {
                        // Collapse all
                        foreach (ClassGroupModel classGroup in _classGroupModelList)
                        {
                            classGroup.Expanded = false;
                        }
                    }
                    
                    // Expand
                    _classGroupModelList[indexSource].Expanded = !_classGroupModelList[indexSource].Expanded;

                    // Remember preference
                    _expandedgroupId = _classGroupModelList[indexSource].GroupId;

                    // Its id stays remembered even when the group was just closed, so a later
                    // non-header rebuild reopens it.
                    UpdateListContentList(true);
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
        }

        /// <summary>
        /// Pull-to-refresh handler; it forces a reload from the API.
        /// </summary>
        private void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                // stop refreshing
                classListLoader.IsRunning = false;

                // GetClassData is async void, so this returns once the fetch starts; GetClassData
                // turns the loader back on and clears IsRefreshing when done.
                GetClassData(true);
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
        }
    }
}
