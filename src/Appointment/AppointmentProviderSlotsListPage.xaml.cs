/*
 * Shows the provider groups for a chosen appointment service and location, and turns the time
 * slots the user has picked into a summary before opening the review page. The constructor keeps
 * the service, time zone, date and capacity values passed from the previous screen and reads
 * customer credentials from Application.Current.Properties. The first appearance loads the group
 * list through IAppointmentBusiness and caches it. Each appearance then builds one
 * AppontmentProviderGroupContentView per group, handing it its list position and a reference to
 * this page. getSlotsList takes such a position and stores the fetched slots on the group there.
 * The search bar rebuilds the views from the cached list, and the next tap reads
 * objuserSelectedSlots.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentProviderSlotsListPage : ContentPage
    {
        internal IAppointmentBusiness _appointmentBusiness;
        private readonly ICartBusiness _cartBusiness;
        internal AppointmentItemModel _selectedAppoinmentItemModel;
        /// <summary>
        /// Cached provider groups: loaded once, then reused by later appearances and by the search
        /// filter. A group's position here is the index that the views and getSlotsList share.
        /// </summary>
        public List<AppointmentProviderGroupModel> _appointmentProviderItemModelList;
        private List<AppointmentSlotModelNew> _appointmentSlotItemModelList;
        private AppointmentProviderGroupModel _providergroupModel;
        /// <summary>
        /// Running union of every slot list returned by getSlotsList. It stays null until the first
        /// non-empty result.
        /// </summary>
        internal List<CommonSlotModel> CommonSlotModelAllList;
        internal string _timeZoneId = string.Empty;
        internal string _username;
        internal string _apiKey;
        internal string _customerId;
        public string _providerId;
        internal string _startDate = string.Empty;
        internal string _dst = string.Empty;
        internal string _lastSlot = string.Empty;
        internal string _customerTimeZone = string.Empty;
        internal string _locationId = string.Empty;
        private string apiSearchString = string.Empty;
        internal string slotTime;
        internal string resourceName;
        internal string resourceId;
        internal List<string> providerSlotdistinct = new List<string>();
        internal List<string> objProviderSlots = new List<string>();
        /// <summary>
        /// Slots the user has chosen. The next-tap handler reads them and does nothing beyond an
        /// alert when the list is empty.
        /// </summary>
        internal List<SelectedSlotsModel> objuserSelectedSlots = new List<SelectedSlotsModel>();
        /// <summary>
        /// Re-entry guard for the next tap, so a second tap while navigation is being awaited is
        /// ignored.
        /// </summary>
        private bool _userTapped = false;
        /// <summary>
        /// Holds the most recently constructed instance, assigned after InitializeComponent.
        /// </summary>
        internal static AppointmentProviderSlotsListPage objAppointmentProviderSlotsListPage;
        /// <summary>
        /// Starts at -1 so that the first increment in GetDataHandler gives position 0.
        /// </summary>
        private int selectedIndex = -1;
        internal string _timeZoneName;
        private List<MaximumallowedpersonsModel> _maximumallowedpersonsModel;
        private string _maxallowSelected;
        public AppointmentProviderSlotsListPage(IAppointmentBusiness appointmentBusiness, ICartBusiness cartBusiness,
            AppointmentItemModel serviceSelectedItem, string timeZoneId, string startDate = null, string gmtTime = null, string dst = null, string lastSlot = null, string locationId = null, string timeZoneName = null, List<MaximumallowedpersonsModel> maximumallowedpersonsModels = null,string maxallowSelected=null)
        {
            //Model passing between other screens
            _appointmentBusiness = appointmentBusiness;
            _selectedAppoinmentItemModel = serviceSelectedItem;
            _cartBusiness = cartBusiness;
            _timeZoneId = timeZoneId; //Timezone regionname
            _startDate = startDate;
            _dst = dst;
            _lastSlot = lastSlot;
            _customerTimeZone = gmtTime;
            _locationId = locationId;
            _timeZoneName = timeZoneName;
            // maxallowSelected is kept only when the capacity list is supplied; otherwise both
            // fields stay null.
            if (maximumallowedpersonsModels != null)
            {
                _maximumallowedpersonsModel = maximumallowedpersonsModels;
                _maxallowSelected = maxallowSelected;
            }
            // Indexing Properties throws if any of these four keys is missing, so the previous
            // screens must have stored them.
            _username= Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId= Application.Current.Properties["ProviderId"].ToString();
            InitializeComponent();
            objAppointmentProviderSlotsListPage = this;
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
        }

        /// <summary>
        /// Runs each time the page appears; slproviderSlots is cleared before the group views are
        /// added.
        /// </summary>
        protected override void OnAppearing()
        {
            appintmentProviderSlotsLoader.IsRunning = true;
            // Not awaited: the method returns at its first await and finishes the load later on
            // the UI context.
            GetDataHandler();
        }

        private async void GetDataHandler()
        {
            try
            {
                // The list is assigned before the fetch, so after a failed fetch it remains an
                // empty, non-null list and later appearances skip the request.
                if (_appointmentProviderItemModelList == null)
                {
                    _appointmentProviderItemModelList = new List<AppointmentProviderGroupModel>();
                    apiSearchString = "&serviceId=" + _selectedAppoinmentItemModel.Id.ToString()
                        + "&locationId=" + _locationId.ToString();
                    var appproviderReader = await _appointmentBusiness.GetAppointmentProviderGroupList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), apiSearchString);
                    _appointmentProviderItemModelList = appproviderReader.ToList();
                    _providergroupModel = appproviderReader.FirstOrDefault();
                }
                selectedIndex = -1;
                slproviderSlots.Children.Clear();
                foreach (var item in _appointmentProviderItemModelList)
                {
                    selectedIndex = selectedIndex + 1;
                    // Runs for every group, so the placeholder ends up showing the last group's
                    // trimmed DisplayName, or the default text if that name is blank.
                    searchBar.Placeholder = string.IsNullOrEmpty(item.DisplayName.Trim()) ? "Select/Search Provider" : item.DisplayName.Trim();
                    AppontmentProviderGroupContentView objAppontmentGroups = new AppontmentProviderGroupContentView();
                    objAppontmentGroups.GroupName = item.GroupName;
                    objAppontmentGroups.GroupId = item.GroupId.ToString();
                    objAppontmentGroups.selectedIndex = selectedIndex;
                    objAppontmentGroups.objAppointmentProviderSlotsListPage = this;
                    // Called directly with null sender and args on each new view before it is
                    // added, which the search rebuild does not do.
                    objAppontmentGroups.HeaderTapped(null, null);
                    slproviderSlots.Children.Add(objAppontmentGroups);
                }
                // An empty result shows the no-records label; the loader stops only after the
                // views are built.
                if (_appointmentProviderItemModelList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
                appintmentProviderSlotsLoader.IsRunning = false;
            }
            catch (Exception ex)
            {
                var a = ex.Message;
                appintmentProviderSlotsLoader.IsRunning = false;
                await DisplayAlert("Warning", "Unable to load providers.", "OK");
            }
        }

        /// <summary>
        /// The parameter selectedIndex shadows the field of the same name and must be a valid
        /// position in _appointmentProviderItemModelList.
        /// </summary>
        internal async Task<List<CommonSlotModel>> getSlotsList(string _resourceId, int selectedIndex)
        {
            List<CommonSlotModel> CommonSlotModelList = new List<CommonSlotModel>();
            try
            {
                // startDate is sent as both startDate and endDate, so the request covers that
                // single day.
                apiSearchString = "&customerId=" + Application.Current.Properties["customerId"].ToString()
                    + "&serviceId=" + _selectedAppoinmentItemModel.Id.ToString()
                    + "&locationId=" + _locationId.ToString()
                    + "&resourceId=" + _resourceId
                    + "&startDate=" + _startDate
                    + "&endDate=" + _startDate
                    + "&timezoneId=" + _timeZoneId
                    + "&customerTimezone=" + _customerTimeZone
                    + "&dst=" + _dst
                    + "&resultType=getSlots"
                    + "&lastSlot=" + _lastSlot;

                var AppointmentSlotReader = await _appointmentBusiness.GetAppointmentSlotListWith10Slots(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), apiSearchString);
                _appointmentSlotItemModelList = AppointmentSlotReader.ToList();
                var filteredSlotModelList = new AppointmentSlotModelNew();
                // The left side is cut to its date but the right side is not, so only a _startDate
                // that parses to midnight can match. The first matching day wins.
                filteredSlotModelList = AppointmentSlotReader.Where(t => DateTime.Parse(t.date).Date == DateTime.Parse(_startDate)).FirstOrDefault();
                if (filteredSlotModelList != null)
                {
                    if (filteredSlotModelList.DateSlotModelList.Count > 0)
                    {
                        CommonSlotModelList = filteredSlotModelList.DateSlotModelList;

                        // The first non-empty result is adopted by reference. Later results are
                        // concatenated into a new list, and Concat keeps duplicates, so fetching
                        // the same provider twice adds its slots twice.
                        if (CommonSlotModelAllList == null)
                        {
                            CommonSlotModelAllList = CommonSlotModelList;
                        }
                        else
                        {
                            List<CommonSlotModel> TempCommonSlotModelList = CommonSlotModelAllList.Concat(CommonSlotModelList).ToList();
                            CommonSlotModelAllList = TempCommonSlotModelList.ToList();
                        }
                    }
                }
                else
                {
                    // When a day matches but has no slots, the empty list created at the top is
                    // kept instead.
                    CommonSlotModelList = new List<CommonSlotModel>();
                }
                // Writes this call's slots to the group at selectedIndex.
                _appointmentProviderItemModelList[selectedIndex].CommonSlotModelList = CommonSlotModelList;
            }
            catch (Exception ex)
            {
                var a = ex.Message;
                await DisplayAlert("Warning", "Unable to load slots.", "OK");
            }
            // After an exception this returns whatever the list held at that point, often empty,
            // and the alert has already been shown.
            return CommonSlotModelList;
        }

        async void TapGestureRecognizernext_TappedNext(object sender, EventArgs e)
        {
            if (_userTapped == true)
            {
                return;
            }
            _userTapped = true;
            try
            {
                if (objuserSelectedSlots != null && objuserSelectedSlots.Count > 0)
                {
                    slotTime = "";
                    resourceName = ""; 
                    resourceId = "";
                    // resourceName and resourceId end up holding the last selected slot's values,
                    // while slotTime collects one line per slot.
                    foreach (SelectedSlotsModel objuserSelectedSlot in objuserSelectedSlots)
                    {
                        resourceName = objuserSelectedSlot.ResourceName;
                        resourceId = objuserSelectedSlot.ResourceId;
                        // Only the text before the first '$' is parsed as a date. Parsing follows
                        // the current culture, and a failure falls to the catch, which only clears
                        // the guard.
                        DateTime timeSlot = Convert.ToDateTime(objuserSelectedSlot.SelectedDateSlot.Split('$')[0]);
                        // For two selected slots, the result is two lines joined by a newline,
                        // each formatted as the day, date, time, the time zone name in parentheses
                        // and the resource name.
                        slotTime = string.IsNullOrEmpty(slotTime) ? timeSlot.ToString("ddd, dd MMM yyyy hh:mm tt") + "  (" + _timeZoneName.ToString() + ") " + resourceName : slotTime + "\n" + timeSlot.ToString("ddd, dd MMM yyyy hh:mm tt") + "  (" + _timeZoneName.ToString() + ") " + resourceName;
                    }
                    // The dependencies are resolved fresh from App.Resolve, and the final argument
                    // is passed as null.
                    await Navigation.PushAsync(new AppointmentReviewPage(
                            App.Resolve<IAppointmentBusiness>(),
                            App.Resolve<ICartBusiness>(),App.Resolve<IAddressBusiness>(),
                            _selectedAppoinmentItemModel, _maximumallowedpersonsModel, _maxallowSelected, null));
                }
                else
                {
                    await DisplayAlert("Warning", "Select Slot..", "OK");

                }
                // Reset once the tap has been handled; the catch below resets it as well.
                _userTapped = false;
            }
            catch (Exception ex)
            {
                var a = ex.Message;
                _userTapped = false;
            }
        }

        /// <summary>
        /// Pressing search and each text change both rebuild the list through the same filter.
        /// </summary>
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var keyword = ((SearchBar)sender).Text;
            BindFilterResultstoResourceList(keyword);
        }

        private void SearchBar_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            var keyword = ((SearchBar)sender).Text;
            BindFilterResultstoResourceList(keyword);
        }
        private void BindFilterResultstoResourceList(string searchText = "")
        {
            try
            {
                List<AppointmentProviderGroupModel> objAppointmentProviderGroupModels = new List<AppointmentProviderGroupModel>();

                // A cleared search box gives null text; as an empty string it matches every group,
                // since Contains("") is true.
                if(searchText==null)
                {
                    searchText = string.Empty;
                }
                // The match is a case-insensitive substring test on GroupName only.
                var listItem = _appointmentProviderItemModelList.Where(i => i.GroupName.ToLower().Contains(searchText.ToLower()));
                slproviderSlots.Children.Clear();
                foreach (var itemGList in listItem)
                {
                    // Uses the group's position in _appointmentProviderItemModelList, which
                    // getSlotsList indexes into.
                    selectedIndex = _appointmentProviderItemModelList.IndexOf(itemGList);
                    objAppointmentProviderGroupModels.Add(itemGList);
                    AppontmentProviderGroupContentView objAppontmentGroups = new AppontmentProviderGroupContentView();
                    objAppontmentGroups.GroupName = itemGList.GroupName;
                    objAppontmentGroups.GroupId = itemGList.GroupId.ToString();
                    objAppontmentGroups.selectedIndex = selectedIndex;
                    objAppontmentGroups.objAppointmentProviderSlotsListPage = this;
                    // Unlike GetDataHandler, these views are added without HeaderTapped being
                    // invoked.
                    slproviderSlots.Children.Add(objAppontmentGroups);
                }
                if (objAppointmentProviderGroupModels.Count() == 0)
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
                // Errors are swallowed silently, so a failure partway through leaves only the
                // views added before it.
                var a = ex.Message;
            }
        }

    }
}
