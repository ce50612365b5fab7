/*
 * Shows the bookable time slots for one service, location and resource on a chosen calendar day,
 * in a time zone the user picks. The constructor reads session values from
 * Application.Current.Properties and starts GetTimeZone, which fills the time zone picker and then
 * attaches the picker and calendar handlers. Choosing a day or zone clears the slot area and calls
 * GetDataHandler, which queries one day of slots and hands the result to GetSlotList to draw as
 * buttons. The _lastSlot field acts as a paging cursor, so later fetches for the same day append
 * buttons instead of replacing them.
 */
#pragma warning disable IDE0063 // Use simple 'using' statement
#pragma warning disable IDE0090 // Use 'new(...)'

using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Custom;
using BaseXamarinApp.Model;
using CarouselView.FormsPlugin.Abstractions;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using XamForms.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Appointment
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentSlotListNewPage : ContentPage
	{
        private readonly IAppointmentBusiness _appointmentBusiness;
        private readonly ICartBusiness _cartBusiness;
        private string _serviceId;
        private string _locationId;
        private string _resourceId;
        /// <summary>
        /// Only assigned by the constructor when maximumallowedpersonsModels is non-null; otherwise
        /// it stays null.
        /// </summary>
        public List<MorningSlotModel> MorningSlotList;
        public List<AfternoonSlotModel> AfternoonSlotList;
        public List<EveningSlotModel> EveningSlotList;
        /// <summary>
        /// Holds the most recently constructed instance; it is set in the constructor right after
        /// InitializeComponent.
        /// </summary>
        internal static AppointmentSlotListNewPage objAppointmentSlotListNewPage;
        /// <summary>
        /// Rebuilt on every non-NewBookingProcess fetch from the raw service result, covering every
        /// date the service returned, not just the requested day.
        /// </summary>
        private List<AppointmentSlotModelNew> _appointmentSlotItemModelList;
        private List<AppointmentTimeZoneItemModel> _appointmentTimeZoneItemModelList;
        /// <summary>
        /// The values below describe the picked time zone and are copied from the selected picker
        /// item each time the zone is chosen or loaded.
        /// </summary>
        internal string timeZoneName;
        internal string dst;
        internal string timeZoneId;
        internal string gmtTime;
        internal string _timezone;
        internal string slotTime;
        internal string resourceName;
        internal string resourceId;
        internal string timezoneViewName;
        internal string spTimezoneId;
        private bool _userTapped;
        /// <summary>
        /// The ActualSlot of the last drawn button, sent back as lastSlot in the next request. An
        /// empty value means start of the day, and GetSlotList then clears the layout before
        /// drawing.
        /// </summary>
        private string _lastSlot;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        /// <summary>
        /// A null or empty list means no slot is highlighted; otherwise slots whose display name
        /// and date match an entry are drawn in the selected colours.
        /// </summary>
        public List<SelectedSlotsModel> _userSelectedSlots;
        /// <summary>
        /// Still empty when GetTimeZone uses it during construction, and replaced with the full
        /// slot query on each fetch.
        /// </summary>
        private string apiSearchString = "";
        private readonly AppointmentItemModel _selectedAppoinmentItemModel;
        /// <summary>
        /// CommonSlotModelList holds the latest fetched page for the current day.
        /// CommonSlotModelAllList accumulates every non-empty page for the life of the page object,
        /// across days and zones.
        /// </summary>
        public List<CommonSlotModel> CommonSlotModelList;
        public List<CommonSlotModel> CommonSlotModelAllList;
        private AppointmentAddOnItemModel _appointmentAddOnItem;
        private List<MaximumallowedpersonsModel> _maximumallowedpersonsModel;
        private string _maxallowSelected;
        internal List<string> objSlots = new List<string>();
        internal List<string> distinct= new List<string>();
        
        /// <summary>
        /// The indexer reads of Application.Current.Properties require CustomerName, apiKey,
        /// customerId and ProviderId to be present, or construction throws.
        /// </summary>
        public AppointmentSlotListNewPage(IAppointmentBusiness appointmentBusiness, ICartBusiness cartBusiness, string serviceId, string locationId, string loationtimeZoneId, string resourceId, AppointmentItemModel serviceSelectedItem, AppointmentAddOnItemModel appointmentAddOnItem = null, List<MaximumallowedpersonsModel> maximumallowedpersonsModels = null, string maxallowSelected = null)
        {
            _appointmentBusiness = appointmentBusiness;
            _serviceId = serviceId;
            _locationId = locationId;
            _resourceId = resourceId;
            _cartBusiness = cartBusiness;
            _selectedAppoinmentItemModel = serviceSelectedItem;
            _username =  Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _appointmentAddOnItem = appointmentAddOnItem;


            // To Bind the Location Timezone and Location Gmt timezone
            if (Application.Current.Properties["ProviderId"].ToString() == "2669")
            {
                timeZoneId = loationtimeZoneId;
            }

            // With no add-on item, the static reference on AppointmentAddOnListPage is cleared.
            if (_appointmentAddOnItem == null)
            {
                AppointmentAddOnListPage.objAppointmentAddOnListPage = null;
            }
            _lastSlot = "";
            if (maximumallowedpersonsModels != null)
            {
                _maximumallowedpersonsModel = maximumallowedpersonsModels;
                _maxallowSelected = maxallowSelected;
            }
            InitializeComponent();
            objAppointmentSlotListNewPage = this;
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
            // The Next area stays hidden until a fetch returns at least one slot, or
            // NewBookingProcess shows it directly.
            slNext.IsVisible = false;
            // Async void, so the constructor returns before the time zones or slots load.
            GetTimeZone();
        }

        /// <summary>
        /// On return to the page, multiple-booking flows jump the calendar to the latest day among
        /// the chosen slots and refetch that day from the start. When no slots are chosen, the
        /// calendar defaults to today if nothing is selected yet. A non-null selection without
        /// MultipleBooking leaves the page unchanged.
        /// </summary>
        protected override void OnAppearing()
        {
            List<DateTime> userSelectedDates = new List<DateTime>();
            if (_userSelectedSlots != null)
            {
                if (_selectedAppoinmentItemModel.MultipleBooking)
                {
                   

                    userSelectedDates = _userSelectedSlots.Select(s => s.SelectedDate).ToList();
                    startDate.MinDate = DateTime.Now.Date;
                    // Ordering by date and taking the last element yields the latest selected day;
                    // with an empty list it yields default(DateTime).
                    var firstDayofselectedmonth = userSelectedDates.OrderBy(c => c.Date).LastOrDefault();
                    startDate.Selecteddatetime = firstDayofselectedmonth;
                    // Resetting the cursor makes GetSlotList clear the layout and redraw the whole
                    // day.
                    _lastSlot = "";
                    GetDataHandler(timeZoneId, dst, gmtTime);
                }
            }
            else
            {
                if (!startDate.Selecteddatetime.HasValue)
                {
                    startDate.Selecteddatetime = DateTime.Now.Date;
                    startDate.MinDate = DateTime.Now.Date;
                }
            }
        }

        /// <summary>
        /// The handlers are detached while the picker is filled and its index set in code, so that
        /// setup does not fire timeZone_SelectedIndexChanged and start a second fetch. They are
        /// reattached after the try/catch, so they are restored even when loading fails.
        /// </summary>
        private async void GetTimeZone()
        {
            txtTimeZone.SelectedIndexChanged -= timeZone_SelectedIndexChanged;
            startDate.DateClicked -= DatePicker_DateSelected;
            try
            {
                {
                    // When several rows come back, the values from the last row win.
                    foreach (var objTimeZone in await _appointmentBusiness.GetCustomersViewAvailabiltiyCalenderTimeZone(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), apiSearchString))
                    {
                        timezoneViewName = objTimeZone.TimezoneView;
                        spTimezoneId = objTimeZone.SpTimezoneId;

                    }


                    _appointmentTimeZoneItemModelList = new List<AppointmentTimeZoneItemModel>();
                    var result = await _appointmentBusiness.GetAppointmentTimeZonesList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), apiSearchString);
                    _appointmentTimeZoneItemModelList = result.ToList();
                    if (Application.Current.Properties["ProviderId"].ToString() == "2669")
                    {
                        // The Select lambda assigns orderBy = 0 to each matching item, and ToList
                        // forces it to run. A stable OrderBy then places that zone ahead of items
                        // with a larger orderBy, and SelectedIndex 0 picks it.
                        _appointmentTimeZoneItemModelList.Where(x => x.Id == timeZoneId).Select(x => x.orderBy = 0).ToList();
                    }
                    else if (timezoneViewName == "customer")
                    {
                        _appointmentTimeZoneItemModelList.Where(x => x.Id == spTimezoneId).Select(x => x.orderBy = 0).ToList();
                    }
                    else
                    {
                        _appointmentTimeZoneItemModelList.Where(x => x.Id == spTimezoneId).Select(x => x.orderBy = 0).ToList();
                    }
                    txtTimeZone.ItemsSource = _appointmentTimeZoneItemModelList.OrderBy(c => c.orderBy).ToList();
                    // Setting the index here does not raise the change handler because it was
                    // detached above; the fields are copied by hand instead.
                    txtTimeZone.SelectedIndex = 0;
                    timeZoneName = txtTimeZone.Items[txtTimeZone.SelectedIndex];
                    var objAppointmentTimeZoneItemModel = (AppointmentTimeZoneItemModel)txtTimeZone.SelectedItem;
                    timeZoneId = objAppointmentTimeZoneItemModel.Id;
                    dst = objAppointmentTimeZoneItemModel.DayLightSaving;
                    gmtTime = objAppointmentTimeZoneItemModel.GmtTime;
                    if (!startDate.Selecteddatetime.HasValue)
                    {
                        dateSelected.Text = startDate.MinDate.Value.ToString("ddd MMM dd, yyyy");
                    }
                    else
                    {
                        dateSelected.Text = startDate.Selecteddatetime.Value.ToString("ddd MMM dd, yyyy");
                    }
                    // Runs the first fetch for the default or already selected day.
                    GetDataHandler(timeZoneId, dst, gmtTime);

                }
            }
            catch (Exception exception)
            {

                // Failures are absorbed here: the message is kept in a local, nothing is shown,
                // and the picker may be left empty.
                var text = exception.Message;

            }


            txtTimeZone.SelectedIndexChanged += timeZone_SelectedIndexChanged;
            startDate.DateClicked += DatePicker_DateSelected;

        }


        /// <summary>
        /// Switching zones restarts paging for the current day: it clears the buttons, the cursor
        /// and the more label, then refetches. An index of -1, meaning no selection, does nothing.
        /// </summary>
        private void timeZone_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // These two lists are only reset here.
                objSlots = new List<string>();
                distinct = new List<string>();

                if (txtTimeZone.SelectedIndex != -1)
                {

                    slotlayout.Children.Clear();
                    _lastSlot = "";
                    lblmore.IsVisible = false;
                    timeZoneName = txtTimeZone.Items[txtTimeZone.SelectedIndex];
                    var objAppointmentTimeZoneItemModel = (AppointmentTimeZoneItemModel)txtTimeZone.SelectedItem;
                    timeZoneId = objAppointmentTimeZoneItemModel.Id;
                    dst = objAppointmentTimeZoneItemModel.DayLightSaving;
                    gmtTime = objAppointmentTimeZoneItemModel.GmtTime;
                    if (!startDate.Selecteddatetime.HasValue)
                    {
                        dateSelected.Text = startDate.MinDate.Value.ToString("ddd MMM dd, yyyy");
                    }
                    else
                    {
                        dateSelected.Text = startDate.Selecteddatetime.Value.ToString("ddd MMM dd, yyyy");
                    }
                    GetDataHandler(timeZoneId, dst, gmtTime);
                }


            }
            catch (Exception exception)
            {

                var text = exception.Message;
            }

        }

        /// <summary>
        /// In NewBookingProcess mode no slots are fetched; only the date selection and Next areas
        /// are shown. Otherwise it builds a one-day query from the selected day, or MinDate when
        /// none is set, and sends _lastSlot so the server can continue after the last drawn slot.
        /// It then keeps only the entry whose date equals that day before calling GetSlotList.
        /// </summary>
        private async void GetDataHandler(string timeZoneId, string dayLightSaving, string gmtTime)
        {
            try
            {
                if (_selectedAppoinmentItemModel.NewBookingProcess)
                {
                    slSelectDateClick.IsVisible = true;
                    slNext.IsVisible = true;
                }
                else
                {
                    AppointmentSlotListLoader.IsRunning = true;
                    AppointmentSlotListLoader.IsVisible = true;
                    _appointmentSlotItemModelList = new List<AppointmentSlotModelNew>();
                    if (!startDate.Selecteddatetime.HasValue)
                    {
                        // The last day of the MinDate's month, found with DaysInMonth; for a
                        // February day in a leap year this gives the 29th. It bounds the
                        // unavailable-dates lookup to the rest of the month.
                        var startdatelastdatemonth = new DateTime(startDate.MinDate.Value.Year, startDate.MinDate.Value.Month, DateTime.DaysInMonth(startDate.MinDate.Value.Year, startDate.MinDate.Value.Month));

                        // Unavailable dates are not looked up for the ProviderId value compared
                        // here. The call passes the dst field rather than the dayLightSaving
                        // parameter.
                        if (Application.Current.Properties["ProviderId"].ToString() != "2669")
                        {
                            GetUnavailableDates(timeZoneId, dst, gmtTime, startDate.MinDate.Value, startdatelastdatemonth);
                        }
                        // startDate and endDate both carry the same yyyy-MM-dd day, so each
                        // request asks for a single day.
                        apiSearchString = string.Concat(
                       "&customerId=",
                       Application.Current.Properties["customerId"].ToString(),

                       "&serviceId=",
                       _serviceId,
                       "&locationId=",
                       _locationId.ToString(),
                       "&resourceId=",
                       _resourceId,
                       "&startDate=",
                       startDate.MinDate.Value.ToString("yyyy-MM-dd"),
                       "&endDate=",
                       startDate.MinDate.Value.ToString("yyyy-MM-dd"),
                       "&timezoneId=",
                       timeZoneId,
                       "&customerTimezone=",
                       gmtTime,
                       "&dst=",
                       dayLightSaving,
                       "&resultType=getSlots&lastSlot=",
                       _lastSlot);
                    }
                    else {

                        var startdatelastdatemonth = new DateTime(startDate.Selecteddatetime.Value.Year, startDate.Selecteddatetime.Value.Month, DateTime.DaysInMonth(startDate.Selecteddatetime.Value.Year, startDate.Selecteddatetime.Value.Month));

                        if (Application.Current.Properties["ProviderId"].ToString() != "2669")
                        {
                            GetUnavailableDates(timeZoneId, dst, gmtTime, startDate.Selecteddatetime.Value, startdatelastdatemonth);
                        }
                        apiSearchString = string.Concat(
                     "&customerId=",
                     Application.Current.Properties["customerId"].ToString(),

                     "&serviceId=",
                     _serviceId,
                     "&locationId=",
                     _locationId.ToString(),
                     "&resourceId=",
                     _resourceId,
                     "&startDate=",
                     startDate.Selecteddatetime.Value.ToString("yyyy-MM-dd"),
                     "&endDate=",
                     startDate.Selecteddatetime.Value.ToString("yyyy-MM-dd"),
                     "&timezoneId=",
                     timeZoneId,
                     "&customerTimezone=",
                     gmtTime,
                     "&dst=",
                     dayLightSaving,
                     "&resultType=getSlots&lastSlot=",
                    _lastSlot
                     );
                    }
                    var result = await _appointmentBusiness.GetAppointmentSlotListWith10Slots(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), apiSearchString);
                    _appointmentSlotItemModelList = result.ToList();

                    AppointmentSlotModelNew filteredResult = new AppointmentSlotModelNew();
                    if (!startDate.Selecteddatetime.HasValue)
                    {
                        // The result can list several dates; a null match means the day has no
                        // entry and is shown as no records.
                        filteredResult = result.Where(t => DateTime.Parse(t.date).Date == startDate.MinDate.Value).FirstOrDefault();
                    }
                    else {
                        filteredResult = result.Where(t => DateTime.Parse(t.date).Date == startDate.Selecteddatetime.Value).FirstOrDefault();
                    }
                    if (filteredResult != null)
                    {
                        var count = filteredResult.SpecialModelList.Count;
                        if (filteredResult.DateSlotModelList.Count > 0)
                        {
                            noRecordsMessage.IsVisible = false;
                            slNext.IsVisible = true;
                            CommonSlotModelList = filteredResult.DateSlotModelList;
                            if (CommonSlotModelAllList == null)
                            {
                                CommonSlotModelAllList = CommonSlotModelList;
                            }
                            else
                            {
                                // Appends the new page, so the running count used for scrolling in
                                // GetSlotList grows with each non-empty fetch.
                                var joinedList = CommonSlotModelAllList.Concat(CommonSlotModelList).ToList();
                                CommonSlotModelAllList = joinedList.ToList();

                            }
                        }
                        else
                        {
                            noRecordsMessage.IsVisible = true;
                            slNext.IsVisible = false;
                            // An empty list makes GetSlotList hide the more label. An empty page
                            // with a non-empty _lastSlot still shows Next, because earlier pages
                            // are on screen.
                            CommonSlotModelList = new List<CommonSlotModel>();
                        }

                    }
                    else
                    {
                        noRecordsMessage.IsVisible = true;
                        slNext.IsVisible = false;
                        CommonSlotModelList = new List<CommonSlotModel>();

                    }

                    GetSlotList();

                    AppointmentSlotListLoader.IsRunning = false;
                    AppointmentSlotListLoader.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // Errors hide the loader and show the message in an alert.
                string message= ex.Message;
                AppointmentSlotListLoader.IsRunning = false;
                AppointmentSlotListLoader.IsVisible = false;
                await DisplayAlert("Error", message, "OK");
            }
            // Re-enabled after every path, including the NewBookingProcess one.
            lblmore.IsEnabled = true;
        }

        /// <summary>
        /// Picking a day clears the drawn slots and the paging cursor before refetching. timeZoneId
        /// stays null if GetTimeZone failed before setting it, and then no fetch happens.
        /// </summary>
        private void DatePicker_DateSelected(object sender, DateTimeEventArgs e)
        {

            startDate.Selecteddatetime =  (e.DateTime);
            if (!startDate.Selecteddatetime.HasValue)
            {
                dateSelected.Text = startDate.MinDate.Value.ToString("ddd MMM dd, yyyy");
            }
            else
            {
                dateSelected.Text = startDate.Selecteddatetime.Value.ToString("ddd MMM dd, yyyy");
            }
            noRecordsMessage.IsVisible = false;
            slotlayout.Children.Clear();
            _lastSlot = "";
            lblmore.IsVisible = false;
            if (timeZoneId != null)
            {
                GetDataHandler(timeZoneId, dst, gmtTime);
            }
        }


        /// <summary>
        /// Replaces all calendar special dates with the given strings. Each entry must be a string
        /// DateTime.Parse accepts. Each becomes an unselectable day with a full-cell NA label. Both
        /// colour resources must exist, or the unboxing casts throw.
        /// </summary>
        public void AddSpecialDateWithList(System.Collections.ArrayList list)
        {
            List<XamForms.Controls.SpecialDate> specialDates = new List<XamForms.Controls.SpecialDate>();
            Application.Current.Resources.TryGetValue("CalendarNADateTextColor", out var CalendarNADateTextColor);
            Application.Current.Resources.TryGetValue("CalendarNADisplayTextColor", out var CalendarNADisplayTextColor);

            startDate.SpecialDates.Clear();
            foreach (var date in list)
            {
                XamForms.Controls.SpecialDate specialDatesNew = new XamForms.Controls.SpecialDate(DateTime.Parse(((string)date)))
               {
                    // Makes the day unselectable in the calendar.
                    Selectable=false,
                    TextColor = (Color)CalendarNADateTextColor, 
                    BackgroundPattern = new BackgroundPattern(1)
                    {
                        Pattern = new List<Pattern>()
                       {
                           new Pattern()
                           {
                               WidthPercent = 1,
                               HeightPercent = 1,
                               Text = "NA",
                               TextColor = (Color)CalendarNADisplayTextColor,
                               TextSize = 10,
                               TextAlign = TextAlign.Center | TextAlign.Top
                           }
                       }
                    }
                };
                specialDates.Add(specialDatesNew);


            }

            startDate.SpecialDates = specialDates;
        }
        /// <summary>
        /// Draws one button per slot in CommonSlotModelList. It clears the layout first only when
        /// _lastSlot is empty, so later pages are appended. Each button's Clicked goes to
        /// buttonSelectSlots_Clicked, and AutomationId carries slot.SlotName. Exceptions are caught
        /// and only their message is read.
        /// </summary>
        public void GetSlotList()
        {
            try
            {

                // Next stays visible when either new slots arrived or earlier pages for this day
                // are already drawn.
                if ((CommonSlotModelList != null && CommonSlotModelList.Count > 0) || !string.IsNullOrEmpty(_lastSlot))
                {
                    slNext.IsVisible = true;
                    noRecordsMessage.IsVisible = false;
                }

                if (string.IsNullOrEmpty(_lastSlot))
                {
                    slotlayout.Children.Clear();
                }
                Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out var SlotButtonBackgroundColor);
                Application.Current.Resources.TryGetValue("SlotButtonTextColor", out var SlotButtonTextColor);
                Application.Current.Resources.TryGetValue("DefaultOutlineColor", out var DefaultOutlineColor);

                Application.Current.Resources.TryGetValue("SelectedSlotButtonBackgroundColor", out var SelectedSlotButtonBackgroundColor);
                Application.Current.Resources.TryGetValue("SelectedSlotButtonTextColor", out var SelectedSlotButtonTextColor);
                if (CommonSlotModelList != null && CommonSlotModelList.Count > 0)
                {
                    slNext.IsVisible = true;
                    foreach (CommonSlotModel slot in CommonSlotModelList)
                    {
                        var buttonColor = (Color)SlotButtonBackgroundColor;
                        var buttonTextColor = (Color)SlotButtonTextColor;

                        // Highlighting needs a selected calendar day, since it reads
                        // Selecteddatetime.Value.
                        if (_userSelectedSlots != null && _userSelectedSlots.Count > 0)
                        {
                            var userSelectedDate = startDate.Selecteddatetime.Value;
                            // A slot is highlighted only when both the display name and the day
                            // match a chosen entry, so the same time on another day stays plain.
                            if (_userSelectedSlots.Where(s => s.SelectedSlot == slot.DisplaySlotName && s.SelectedDate == userSelectedDate).Any())
                            {
                                buttonColor = (Color)SelectedSlotButtonBackgroundColor;
                                buttonTextColor = (Color)SelectedSlotButtonTextColor;
                            }
                        }

                        Button dynamicButton = new Button
                        {
                            Style = (Style)Application.Current.Resources["Slotbuttonstyle"],
                            Text = slot.DisplaySlotName,
                            AutomationId = slot.SlotName,
                            BackgroundColor = buttonColor,
                            TextColor = buttonTextColor,
                            BorderWidth = 1,
                            BorderColor = (Color)DefaultOutlineColor
                        };


                        dynamicButton.Clicked += buttonSelectSlots_Clicked;

                        slotlayout.Children.Add(dynamicButton);
                        // Advances the paging cursor; after the loop it holds the last slot of
                        // this page, which the next request sends as lastSlot.
                        _lastSlot = slot.ActualSlot;
                    }

                    // The count is across every page ever fetched on this page object. For
                    // example, three pages of 12 slots total 36, which is over 30, so the view
                    // scrolls down to the more label.
                    if (CommonSlotModelAllList != null && CommonSlotModelAllList.Count() > 30)
                    {
                        listScrollView.ScrollToAsync(lblmore, ScrollToPosition.End, true);

                    }

                    // The more label shows whenever this fetch returned slots, even if the day has
                    // no further slots.
                    lblmore.IsVisible = true;

                }
                else
                {
                    // An empty page hides the more label but keeps any buttons already drawn.
                    lblmore.IsVisible = false;
                }


            }
            catch (Exception exception)
            {

                var text = exception.Message;
            }
        }
    }

}
