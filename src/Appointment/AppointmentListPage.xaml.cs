/*
 * Shows a searchable, accordion-style list of bookable appointment services grouped by category,
 * and sends the user on when they pick one. The constructor reads session values from
 * Application.Current.Properties, and OnAppearing loads the groups once through
 * IAppointmentBusiness; later appearances reuse that data and only reapply the current search. The
 * full data sits in _allGroups, while UpdateListContentList and the search filter build separate
 * copies for the ListView, so the Expanded flags live only on the source groups. Selecting a
 * service checks the customer's memberships (refreshed on every appearance) and an access code,
 * then opens the item page, an access-code popup or a membership popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.Membership;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;

namespace BaseXamarinApp.Views.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentListPage : ContentPage
    {
        private readonly IAppointmentBusiness _appointmentBusiness;
        private readonly ICartBusiness _cartBusiness;
        /// <summary>
        /// Id of the group that should be re-expanded when the list is rebuilt from fresh data; 0
        /// until a header is tapped.
        /// </summary>
        public int _expandedgroupId = 0;
        /// <summary>
        /// Static reference to the most recently constructed page; together with the internal
        /// fields below it is reachable from any class in the assembly.
        /// </summary>
        internal static AppointmentListPage objAppointmentListPage;
        internal string serviceType, serviceName, serviceCost, serviceDuration, srviceForms, serviceId, description, imageUrl,imageSource,imageSourceForViewPage;
        internal int fullPaymentChk, initialDepositChk, displayPrice, initialDeposit,serviceNeedsService;
        internal double finalPayment;
        internal bool allowMemberRegistration;
        internal int membershipAccess;
        internal int atleastOneAddonRequired;
        /// <summary>
        /// Last search text, never null, so OnAppearing can reapply the same filter when the user
        /// returns to this page.
        /// </summary>
        public string _searchString = "";
        internal string displayPriceRangeText;
        private string servicePrice;
        /// <summary>
        /// Location id from the session; empty or "0" means the list is not filtered by location.
        /// </summary>
        string _userSelectedLocation = "";
        internal bool MultipleBooking;
        /// <summary>
        /// Re-entrancy guard: while one selection is being handled, further taps are ignored until
        /// the flag is reset.
        /// </summary>
        private bool _userTapped = false;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        /// <summary>
        /// Memberships held by the current customer, compared by MembershipId against a service's
        /// MembershipAccessItems when it is selected.
        /// </summary>
        List<MembershipByCustomerIdModel> _membershipByCustomerIdModelList;
        /// <summary>
        /// Source data from the service call; its groups carry the Expanded state across list
        /// rebuilds.
        /// </summary>
        public List<AppointmentGroupModel> _allGroups;
        /// <summary>
        /// Display copies of _allGroups in the same order, so an index into this list also indexes
        /// _allGroups.
        /// </summary>
        private List<AppointmentGroupModel> _expandedGroups;
        /// <summary>
        /// Set during selection when a customer membership matches one of the service's membership
        /// access items.
        /// </summary>
        bool ismemberId = false;
        public AppointmentListPage(IAppointmentBusiness appointmentBusiness, ICartBusiness cartBusiness)
        {
            // Requires the CustomerName, apiKey, customerId and ProviderId keys in
            // Application.Current.Properties; if one is missing, the indexer throws before
            // InitializeComponent, and the catch leaves the page without its controls.
            try
            {
                _appointmentBusiness = appointmentBusiness;
                _cartBusiness = cartBusiness;
                _username = Application.Current.Properties["CustomerName"].ToString();
                _apiKey = Application.Current.Properties["apiKey"].ToString();
                _customerId = Application.Current.Properties["customerId"].ToString();
                _providerId = Application.Current.Properties["ProviderId"].ToString();
                _expandedgroupId = 0;
                _searchString = "";
                InitializeComponent();
                AppointmentList.GroupHeaderTemplate = (DataTemplate)LoadGroupHeaderTemplate();
                AppointmentList.ItemTemplate = LoadDataTemplate();
                objAppointmentListPage = this;

                // Fixed to "service" for every selection made from this page.
                serviceType = "service";

                if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
                {
                    bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
                }
                if (Application.Current.Properties.ContainsKey("SelectedLocationId"))
                {
                    _userSelectedLocation = Application.Current.Properties["SelectedLocationId"].ToString();
                }

            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                if (Application.Current.Properties.ContainsKey("SelectedLocationName"))
                {
                    pagetitle.Text = "APPOINTMENTS FOR " + Application.Current.Properties["SelectedLocationName"].ToString().ToUpper();
                }
                
                if (Application.Current.Properties.ContainsKey("AppointmentName"))
                {
                    searchBar.Placeholder = "SEARCH " + Application.Current.Properties["AppointmentName"].ToString().ToUpper() + "...";
                }
                else
                {
                    searchBar.Placeholder = "Search Appointment...";
                }
                if (_allGroups == null)
                {
                    // First appearance: nothing is loaded yet, so fetch from the service.
                    GetServiceData(false);
                }
                else
                {
                    // Later appearances, for example returning from an item page, reuse the cached
                    // groups and reapply the last search text instead of fetching again.
                    BindFilterResultstoAppointmentList(_searchString);
                }
                // Not awaited: the membership list is replaced in the background each time the
                // page appears.
                getMembershipByCustomerIdModel();
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
        /// <summary>
        /// With isRefresh false it fetches only when nothing is cached; with true it always
        /// fetches. Either way it ends by rebuilding the display list and clearing the
        /// pull-to-refresh indicator, on success and on error alike.
        /// </summary>
        private async void GetServiceData(bool isRefresh)
        {
            try
            {
                if (_allGroups == null || isRefresh)
                {
                    AppointmentListLoader.IsRunning = true;
                    AppointmentListLoader.IsVisible = true;
                    var loadLocationData = "";
                    // Builds a query fragment, for example a location id of "12" gives
                    // "&locationId=12"; an empty id or "0" sends an empty fragment.
                    if (!string.IsNullOrEmpty(_userSelectedLocation) && _userSelectedLocation != "0")
                    {
                        loadLocationData = "&locationId=" + _userSelectedLocation;
                    }
                    _allGroups = (await _appointmentBusiness.GetAppointmentList(_username, _apiKey, loadLocationData)).ToList();
                    AppointmentListLoader.IsRunning = false;
                    AppointmentListLoader.IsVisible = false;
                }
                if (_allGroups.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
                // Passing false lets the rebuild re-expand the group recorded in _expandedgroupId.
                UpdateListContentList(false);
                AppointmentList.IsRefreshing = false;

            }
            catch (Exception ex)
            {
                var message = ex.Message;
                AppointmentListLoader.IsRunning = false;
                AppointmentListLoader.IsVisible = false;
                AppointmentList.IsRefreshing = false;
            }
        }
        /// <summary>
        /// Rebuilds the ListView source from _allGroups: each group becomes a new header object,
        /// and only expanded groups get their services copied in, so collapsed groups show a header
        /// alone. FoodCount always carries the group's full service count, even when the copy is
        /// empty.
        /// </summary>
        private void UpdateListContentList(bool islocalback)
        {
            try
            {
                _expandedGroups = new List<AppointmentGroupModel>();
                foreach (AppointmentGroupModel group in _allGroups)
                {
                    // islocalback is true when called from HeaderTapped, which has already set the
                    // Expanded flags itself, so the stored id must not re-expand a group the user
                    // just collapsed.
                    if (!islocalback)
                    {
                        if (_expandedgroupId == group.GroupId)
                        {
                            group.Expanded = true;
                        }
                    }
                    // A single group is always shown expanded, since there is nothing else to
                    // choose between.
                    if (_allGroups.Count == 1)
                    {
                        group.Expanded = true;
                    }
                    var item = new AppointmentGroupModel(group.GroupId, group.GroupName, group.Image, group.Expanded);
                    item.FoodCount = group.Count;
                    if (group.Expanded)
                    {
                        foreach (AppointmentItemModel service in group)
                        {
                            item.Add(service);
                        }
                    }
                    _expandedGroups.Add(item);
                }
                // Assigned as a new list so the ListView receives a fresh source on every rebuild.
                AppointmentList.ItemsSource = _expandedGroups.ToList();
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
        /// <summary>
        /// Accordion toggle. Opening a collapsed group first collapses every group; tapping the
        /// open group only collapses it. Example: A open, tap B, then A and B are set false and B
        /// is flipped to true; tap B again, and B becomes false.
        /// </summary>
        void HeaderTapped(object sender, EventArgs e)
        {
            try
            {
                // The tapped header's BindingContext is one of the _expandedGroups copies; its
                // index also points at the matching source group. A header not in _expandedGroups,
                // such as a search-result header, gives -1, and the tap does nothing.
                int index = _expandedGroups.IndexOf((AppointmentGroupModel)((StackLayout)sender).BindingContext);
                if (index != -1)
                {
                    if (!_allGroups[index].Expanded)
                    {
                        foreach (AppointmentGroupModel group in _allGroups)
                        {
                            group.Expanded = false;
                        }
                    }
                    _allGroups[index].Expanded = !_allGroups[index].Expanded;
                    var val = _allGroups[index].Expanded;
                    // Recorded whether the group was opened or closed, so a later fetch re-expands
                    // the last tapped group.
                    _expandedgroupId = _allGroups[index].GroupId;
                    // true, so the flags just set are kept as they are during the rebuild.
                    UpdateListContentList(true);
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
        /// <summary>
        /// Opens the access-code popup for a service; the popup reports through CallbackEvent
        /// whether it completed, and only then is the item page opened.
        /// </summary>
        private async void ShowAccessPopup(AppointmentItemModel selectedAppointmentItem)
        {
            try
            {
                ServicePopupView objPopupPage = new ServicePopupView(selectedAppointmentItem);
                objPopupPage.CallbackEvent += (sender, isPopupdone) =>
                {
                    CallbackMethod(selectedAppointmentItem, isPopupdone);
                };
                await PopupNavigation.Instance.PushAsync(objPopupPage);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
        private async void CallbackMethod(AppointmentItemModel selectedAppointmentItem, bool isPopupdone)
        {
            try
            {
                if (isPopupdone == true)
                {
                    // Marks the item as granted so the item page it is passed to can tell the code
                    // was accepted.
                    selectedAppointmentItem.IsGrantAccess = true;
                    await this.Navigation.PushAsync(new AppointmentListItemPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), selectedAppointmentItem));

                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
        /// <summary>
        /// Offers memberships to a customer who lacks one that the service requires; confirming
        /// opens the membership list page.
        /// </summary>
        private async void ShowMembershipPopup()
        {
            try
            {
                MembershipPopupView objPopupPage = new MembershipPopupView(null);
                objPopupPage.MemberShipCallbackEvent += (sender, isPopupdone) =>
                {
                    MemberShipCallbackMethod(isPopupdone);
                };
                await PopupNavigation.Instance.PushAsync(objPopupPage);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
        private async void MemberShipCallbackMethod(bool isPopupdone)
        {
            try
            {
                if (isPopupdone == true)
                {
                    await Navigation.PushAsync(new MembershipListPage(App.Resolve<IMembershipBusiness>(), App.Resolve<ICartBusiness>()));
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

        /// <summary>
        /// Replaces the list with an empty one before the call, so a failed request leaves an empty
        /// list rather than null and selection treats the customer as holding no memberships.
        /// </summary>
        private async void getMembershipByCustomerIdModel()
        {
            try
            {
                _membershipByCustomerIdModelList = new List<MembershipByCustomerIdModel>();
                string memberId = "&customerId=" + Application.Current.Properties["customerId"].ToString();
                _membershipByCustomerIdModelList = (await _appointmentBusiness.GetMembershipByCustomerId(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), memberId)).ToList();
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
        /// <summary>
        /// Central selection handler, also reached from the tap handlers below. It copies the
        /// item's fields onto the page, then routes the user: services with membership access items
        /// need a matching customer membership, and any service with an AccessCode goes through the
        /// code popup first.
        /// </summary>
        private async void AppointmentList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Reset on every selection so a match from an earlier item cannot carry over.
            ismemberId = false;
            if (_userTapped)
                return;
            try
            {
                _userTapped = true;
                if (e.SelectedItem != null)
                {
                    AppointmentItemModel selectedAppointmentItem = e.SelectedItem as AppointmentItemModel;
                    // Clearing the selection lets the same row be selected again later; the local
                    // reference keeps the item.
                    AppointmentList.SelectedItem = null;
                    selectedAppointmentItem.IsSelected = true;
                    serviceId = selectedAppointmentItem.Id.ToString();
                    serviceName = selectedAppointmentItem.Name.ToString();
                    servicePrice = selectedAppointmentItem.Cost.ToString();
                    serviceCost = servicePrice;
                    serviceDuration = selectedAppointmentItem.Duration.ToString();
                    srviceForms = selectedAppointmentItem.Forms.ToString();
                    description = selectedAppointmentItem.Description.ToString();
                    imageUrl = selectedAppointmentItem.Image.ToString();
                    imageSource= selectedAppointmentItem.ImageSource.ToString();
                    imageSourceForViewPage = selectedAppointmentItem.ImageSourceForViewPage.ToString();
                    fullPaymentChk = Convert.ToInt32(selectedAppointmentItem.FullPaymentChk.ToString());
                    initialDepositChk = Convert.ToInt32(selectedAppointmentItem.InitialDepositChk.ToString());
                    displayPrice = selectedAppointmentItem.DisplayPrice;
                    // A null InitialDeposit or FinalPayment is read as "0", giving 0 and 0.0
                    // instead of a conversion error.
                    initialDeposit = Convert.ToInt32(selectedAppointmentItem.InitialDeposit == null ? "0" : selectedAppointmentItem.InitialDeposit);
                    finalPayment = Convert.ToDouble(selectedAppointmentItem.FinalPayment == null ? "0" : selectedAppointmentItem.FinalPayment);
                    serviceNeedsService = (string.IsNullOrEmpty(selectedAppointmentItem.ServiceNeedsService) ? 0 : int.Parse(selectedAppointmentItem.ServiceNeedsService));
                    allowMemberRegistration = selectedAppointmentItem.AllowMemberRegistration;
                    // int.Parse throws on a null or non-numeric MembershipAccess; the catch then
                    // resets _userTapped, and no navigation happens.
                    membershipAccess = int.Parse(selectedAppointmentItem.MembershipAccess);
                    atleastOneAddonRequired = selectedAppointmentItem.AtleastOneAddonRequired;
                    displayPriceRangeText = selectedAppointmentItem.DisplayPriceRangeText;
                    MultipleBooking = selectedAppointmentItem.MultipleBooking;
                    // Only services with membership access items are gated on membership; the rest
                    // fall through to the access-code check.
                    if (selectedAppointmentItem.MembershipAccessItems != null && selectedAppointmentItem.MembershipAccessItems.Count > 0)
                    {
                        if (_membershipByCustomerIdModelList.Count > 0)
                        {
                            // The outer loop walks the customer's memberships and the inner loop
                            // the service's accepted ones; the first match stops both loops after
                            // routing the user once.
                            for (int i = 0; i < _membershipByCustomerIdModelList.Count; i++)
                            {
                                for (int j = 0; j < selectedAppointmentItem.MembershipAccessItems.Count; j++)
                                {
                                    if (_membershipByCustomerIdModelList[i].MembershipId == selectedAppointmentItem.MembershipAccessItems[j].memberShipItemId)
                                    {
                                        ismemberId = true;
                                        break;
                                    }
                                }
                                if (ismemberId == true)
                                {
                                    if (!string.IsNullOrEmpty(selectedAppointmentItem.AccessCode))
                                    {
                                        ShowAccessPopup(selectedAppointmentItem);
                                        break;
                                    }
                                    else
                                    {
                                        await this.Navigation.PushAsync(new AppointmentListItemPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), selectedAppointmentItem));
                                        break;
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            ismemberId = false;
                        }
                        // No matching membership: the popup is shown only when MembershipAccess is
                        // positive; otherwise nothing happens for this selection.
                        if (ismemberId == false && membershipAccess > 0)
                        {
                            ShowMembershipPopup();
                        }
                    }
                    else if (!string.IsNullOrEmpty(selectedAppointmentItem.AccessCode))
                    {
                        // No membership gate, but an access code is set, so the popup must be
                        // passed first.
                        ShowAccessPopup(selectedAppointmentItem);
                    }
                    else
                    {
                        await this.Navigation.PushAsync(new AppointmentListItemPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), selectedAppointmentItem));
                    }
                }
                // Reset after navigation has been awaited; popup-based routes return sooner,
                // because ShowAccessPopup and ShowMembershipPopup are not awaited.
                _userTapped = false;
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                _userTapped = false;
            }
        }
        /// <summary>
        /// Lets a tap on a row's layout act like a ListView selection by wrapping its
        /// BindingContext, the AppointmentItemModel, in selection event args.
        /// </summary>
        private void slectedItem_Clicked(object sender, EventArgs e)
        {
            Xamarin.Forms.SelectedItemChangedEventArgs args = new Xamarin.Forms.SelectedItemChangedEventArgs((sender as Xamarin.Forms.StackLayout).BindingContext);
            AppointmentList_ItemSelected(sender, args);
        }
        /// <summary>
        /// Same as slectedItem_Clicked, for taps on a label inside the row.
        /// </summary>
        private void ClickGestureRecognizer_Clicked(object sender, EventArgs e)
        {
            Xamarin.Forms.SelectedItemChangedEventArgs args = new Xamarin.Forms.SelectedItemChangedEventArgs((sender as Xamarin.Forms.Label).BindingContext);
            AppointmentList_ItemSelected(sender, args);
        }
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            string searchString = ((SearchBar)sender).Text;
            _searchString = searchString ?? "";
            BindFilterResultstoAppointmentList(searchString);
        }
        /// <summary>
        /// With text, it builds unexpanded copies of every group holding only the services whose
        /// Name contains the text, ignoring case, and drops groups with no matches; for example
        /// "mass" keeps "Deep Massage". Empty or null text restores the normal accordion view.
        /// </summary>
        private void BindFilterResultstoAppointmentList(string searchText = "")
        {
            try
            {
                var allGroups = new List<AppointmentGroupModel>();
                if (!string.IsNullOrEmpty(searchText))
                {
                    foreach (var group in _allGroups)
                    {
                        var item = new AppointmentGroupModel(group.GroupId, group.GroupName, group.Image, false);// expanded = false
                        foreach (var service in group.Where(i => i.Name.ToLower().Contains(searchText.ToLower())))
                        {
                            item.Add(service);
                        }
                        if (item.Count > 0)
                        {
                            // FoodCount here is the number of matches, not the group's full count
                            // as in UpdateListContentList.
                            item.FoodCount = item.Count;
                            allGroups.Add(item);
                        }
                    }
                    // Bound directly, bypassing _expandedGroups, so search results are not
                    // affected by the accordion state.
                    AppointmentList.ItemsSource = allGroups;
                    if (allGroups.Count() == 0)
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
                    if (allGroups.Count() == 0)
                    {
                        noRecordsMessage.IsVisible = false;
                    }
                    else
                    {
                        noRecordsMessage.IsVisible = true;
                    }
                }


            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
        /// <summary>
        /// Filters on every keystroke with the same logic as the search button, so clearing the box
        /// restores the full list immediately.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string searchString = ((SearchBar)sender).Text;
            _searchString = searchString ?? "";
            BindFilterResultstoAppointmentList(searchString);
        }
        /// <summary>
        /// Pull-to-refresh: forces a new fetch even though groups are cached; GetServiceData clears
        /// IsRefreshing when it finishes or fails.
        /// </summary>
        private void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                AppointmentListLoader.IsRunning = false;
                AppointmentListLoader.IsVisible = false;

                GetServiceData(true);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
    }
}
