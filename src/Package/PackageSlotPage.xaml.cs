/*
 * Shows the bookable time slots for one package service at one location and resource, and lets the
 * user pick a timezone and a calendar day. The constructor starts a chain of calls. The
 * availability-calendar settings decide whether the customer's or the provider's timezone is
 * preferred. GetTimeZone then loads and orders the zone picker, and GetDataHandler fetches a month
 * of slots and rebuilds the morning, afternoon and evening button rows for the chosen day. The
 * selected zone's id, daylight-saving flag and offset are kept in fields, so date changes, zone
 * changes and OnAppearing can repeat the same search. Slots listed in _userSelectedSlots for the
 * shown day are drawn in the selected colors.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using Plugin.InputKit.Shared.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamForms.Controls;

namespace BaseXamarinApp.Views.Package
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackageSlotPage : ContentPage
    {
        /// <summary>
        /// Business service used for all three server calls on this page: the availability-calendar
        /// timezone settings, the timezone list and the slot list.
        /// </summary>
        readonly IAppointmentBusiness _appointmentBusiness;
        readonly ICartBusiness _cartBusiness;
        /// <summary>
        /// Query text shared by all three requests. The first timezone request, issued from the
        /// constructor, sends it empty. GetDataHandler overwrites it with the slot search before
        /// each slot fetch.
        /// </summary>
        private string apiSearchString = "";
        /// <summary>
        /// The service, location and resource ids are fixed at construction and sent in every slot
        /// search.
        /// </summary>
        private string _serviceId;
        private string _locationId;
        private string _resourceId;
        /// <summary>
        /// Both lists are replaced with new empty lists whenever the user changes the timezone in
        /// the picker.
        /// </summary>
        internal List<string> objSlots = new List<string>();
        internal List<string> distinct = new List<string>();
        /// <summary>
        /// Slots of the currently shown day, split by part of day. GetDataHandler assigns them,
        /// using empty lists when nothing is found, and the matching Get...SlotList method turns
        /// each entry into a button.
        /// </summary>
        public List<MorningSlotModel> MorningSlotList;
        public List<AfternoonSlotModel> AfternoonSlotList;
        public List<EveningSlotModel> EveningSlotList;
        /// <summary>
        /// Static reference to the most recently constructed page, assigned in the constructor.
        /// </summary>
        internal static PackageSlotPage objPackageSlotPage;
        private List<AppointmentSlotModelNew> _appointmentSlotItemModelList;
        private List<AppointmentTimeZoneItemModel> _appointmentTimeZoneItemModelList;
        /// <summary>
        /// Name, id, daylight-saving flag and offset of the selected zone. GetTimeZone and the
        /// picker handler set them, and OnAppearing and DatePicker_DateSelected reuse them to
        /// repeat the search with the same zone.
        /// </summary>
        internal string timeZoneName;
        internal string dst;
        internal string timeZoneId;
        internal string gmtTime;
        /// <summary>
        /// Local base offset text built in GetTimeZone and compared against each zone's GmtTime.
        /// </summary>
        internal string _timezone;
        internal string slotTime;
        /// <summary>
        /// Chooses which zone is preferred: "customer" matches the device offset, and any other
        /// value matches spTimezoneId. Both come from the last item of the availability-calendar
        /// response.
        /// </summary>
        internal string timezoneViewName;
        internal string spTimezoneId;
        private bool _userTapped = false;
        /// <summary>
        /// Null unless assigned from outside this class. When non-null, OnAppearing jumps to the
        /// latest selected date and reloads. The slot builders then highlight buttons whose slot
        /// name and date match an entry.
        /// </summary>
        public List<SelectedSlotsModel> _userSelectedSlots = null;
        public PackageItemModel _packageItemModel = null;
        private Button btnMorning;
        private Button btnAfternoon;
        private Button btnEvening;

        public PackageSlotPage(IAppointmentBusiness appointmentBusiness, ICartBusiness cartBusiness, string resourceId, PackageItemModel packageItemModel)
        {
            _appointmentBusiness = appointmentBusiness;
            // The loop leaves _serviceId as the ItemId of the last associated item. An empty list
            // leaves it null, which concatenates as empty text in the search.
            foreach (var service in packageItemModel.AssociatedItemList)
            {
                _serviceId = service.ItemId;
            }

            // SelectedLocationModel must be set, or this line throws before the page is
            // initialized.
            _locationId = packageItemModel.SelectedLocationModel.LocationId.ToString();
            _resourceId = resourceId;
            _cartBusiness = cartBusiness;
            // The XAML controls exist only after this call, so bgImage and slNext are touched
            // below it.
            this.InitializeComponent();
            objPackageSlotPage = this;
            _packageItemModel = packageItemModel;

            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Xamarin.Forms.Application.Current.Properties["backgroundImageSource"].ToString();
            }
            slNext.IsVisible = false;
            // Runs as async void, so the constructor returns once the first request is awaited.
            // Slot loading follows later through GetTimeZone.
            GetCustomersViewAvailabiltiyCalenderTimeZone();
        }

        protected override void OnAppearing()
        {
            List<DateTime> dates = new List<DateTime>();

            // Cleared on every appearance, so the selection comes fresh from _userSelectedSlots or
            // from today.
            this.startDate.SelectedDates.Clear();

            if (_userSelectedSlots != null)
            {
                dates = _userSelectedSlots.Select(s => s.SelectedDate).ToList();

                morningslotlayout.Children.Clear();
                afternoonslotlayout.Children.Clear();
                eveningslotlayout.Children.Clear();
                startDate.MinDate = DateTime.Now.Date;
                // Opens the calendar on the latest date among the chosen slots. An empty list
                // gives default(DateTime).
                startDate.SelectedDate = (dates.OrderBy(c => c.Date).LastOrDefault());
                // Reloads explicitly with the stored zone fields. These are still null if the
                // timezone chain has not finished yet.
                GetDataHandler(timeZoneId, dst, gmtTime);
            }
            else
            {
                this.startDate.MinDate = DateTime.Now.Date;
                this.startDate.SelectedDate = DateTime.Now.Date;
            }
        }

        #region Get Timezone region
        /// <summary>
        /// Reads the availability-calendar settings. When several items come back, only the last
        /// one's view and provider zone id are kept. GetTimeZone runs only if this request
        /// succeeds, because any exception is swallowed here and skips that call.
        /// </summary>
        private async void GetCustomersViewAvailabiltiyCalenderTimeZone()
        {
            try
            {
                var availabiltiyCalenderTimeZoneItemModels = new List<AvailabiltiyCalenderTimeZoneItemModel>();
                availabiltiyCalenderTimeZoneItemModels = (await _appointmentBusiness.GetCustomersViewAvailabiltiyCalenderTimeZone(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), apiSearchString)).ToList();
                foreach (AvailabiltiyCalenderTimeZoneItemModel appointmentTimeZoneItemModel in availabiltiyCalenderTimeZoneItemModels)
                {
                    timezoneViewName = appointmentTimeZoneItemModel.TimezoneView;
                    spTimezoneId = appointmentTimeZoneItemModel.SpTimezoneId;
                }
                GetTimeZone();
            }
            catch (Exception exception)
            {
                var exception1 = exception.Message;
            }
        }

        private async void GetTimeZone()
        {
            // The handler is detached while ItemsSource and SelectedIndex are set in code. This
            // keeps those changes from starting a second slot load on top of the explicit
            // GetDataHandler call below.
            this.txtTimeZone.SelectedIndexChanged -= timeZone_SelectedIndexChanged;

            try
            {
                this._appointmentTimeZoneItemModelList = new List<Model.AppointmentTimeZoneItemModel>();
                var _appointmentTimeZoneItemModelEnumList = await _appointmentBusiness.GetAppointmentTimeZonesList(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), apiSearchString);
                this._appointmentTimeZoneItemModelList = _appointmentTimeZoneItemModelEnumList.ToList();
                //Customer timezone based
                if (timezoneViewName == "customer")
                {
                    // Builds the local base offset as "+H:M" or "-H:M", for example 5 h 30 min gives
                    // "+5:30". Matching is by exact string equality with GmtTime, so a zone is
                    // preferred only when its GmtTime is written in this same form.
                    _timezone = (TimeZoneInfo.Local.BaseUtcOffset < TimeSpan.Zero ? "-" : "+") + Math.Abs(TimeZoneInfo.Local.BaseUtcOffset.Hours) + ":" + Math.Abs(TimeZoneInfo.Local.BaseUtcOffset.Minutes);
                    // Select is used only for its assignment, and ToList forces it to run, marking
                    // each matching zone with orderBy 0. A whole-hour offset of 5 h gives "+5:0",
                    // so GmtTime must use that same unpadded form to match.
                    _appointmentTimeZoneItemModelList.Where(x => x.GmtTime == _timezone)
                   .Select(x => x.orderBy = 0).ToList();
                }
                //SP timezone based
                else
                {
                    // The same marking, this time matching on the provider's zone id instead of
                    // the offset.
                    _appointmentTimeZoneItemModelList.Where(x => x.Id == spTimezoneId)
                   .Select(x => x.orderBy = 0).ToList();
                }

                // OrderBy is stable, so marked zones come first only when the other zones carry a
                // larger orderBy, and ties keep the server's order. Index 0 then selects the first
                // entry of that ordering.
                this.txtTimeZone.ItemsSource = _appointmentTimeZoneItemModelList.OrderBy(c => c.orderBy).ToList();
                this.txtTimeZone.SelectedIndex = 0;
                // Items holds the display texts of the ItemsSource entries, so this reads the
                // shown name of the selected zone.
                timeZoneName = txtTimeZone.Items[this.txtTimeZone.SelectedIndex];
                var itemModel = (AppointmentTimeZoneItemModel)txtTimeZone.SelectedItem;
                timeZoneId = itemModel.Id;
                dst = itemModel.DayLightSaving;
                gmtTime = itemModel.GmtTime;
                GetDataHandler(timeZoneId, dst, gmtTime);

            }
            catch (Exception exception)
            {
                var ss = exception.Message;
            }
            // Reattached after the try/catch, so the picker reacts to user changes even when
            // loading failed.
            this.txtTimeZone.SelectedIndexChanged += timeZone_SelectedIndexChanged;
        }


        /// <summary>
        /// Triggers when time zone selection change
        /// and calls sp slot list service
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timeZone_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                objSlots = new List<string>();
                distinct = new List<string>();

                // An index of -1 means no zone is selected, and then no search is made.
                if (this.txtTimeZone.SelectedIndex != -1)
                {
                    timeZoneName = txtTimeZone.Items[this.txtTimeZone.SelectedIndex];
                    var itemModel = (AppointmentTimeZoneItemModel)txtTimeZone.SelectedItem;
                    timeZoneId = itemModel.Id;
                    dst = itemModel.DayLightSaving;
                    gmtTime = itemModel.GmtTime;
                    GetDataHandler(timeZoneId, dst, gmtTime);
                }
               
            }
            catch (Exception exception)
            {
                var ss = exception.Message;
            }
        }
        #endregion

        #region Slot list
        /// <summary>
        /// Fetches slots for the rest of the chosen day's month, then redraws the three rows for
        /// that single day. The loader is visible while this runs. On any exception the rows are
        /// cleared, the no-records message is shown and Next is hidden, so no error leaves the
        /// method.
        /// </summary>
        private async void GetDataHandler(string timeZoneId, string dayLightSaving, string gmtTime)
        {
            try
            {
                AppointmentSlotListLoader.IsRunning = true;
                AppointmentSlotListLoader.IsVisible = true;

                this._appointmentSlotItemModelList = new List<AppointmentSlotModelNew>();
                // Without a selected date the calendar's MinDate is used instead. The search runs
                // from that day to the last day of its month: day 10 of a 30-day month searches
                // days 10 to 30.
                if (!startDate.SelectedDate.HasValue)
                {
                    var startDateValue = startDate.MinDate.Value;
                    var lastDayDate = new DateTime(startDateValue.Year, startDateValue.Month, DateTime.DaysInMonth(startDateValue.Year, startDateValue.Month));
                    // timeZoneId, gmtTime and the daylight-saving flag come from the selected
                    // zone, and a null value among them concatenates as empty text.
                    apiSearchString = "&customerId=" + Xamarin.Forms.Application.Current.Properties["customerId"].ToString() + "&serviceId=" + _serviceId + "&locationId=" + _locationId.ToString() + "&resourceId=" + _resourceId + "" +
                               "&startDate=" + startDateValue.ToString("yyyy-MM-dd") + "&endDate=" + lastDayDate.ToString("yyyy-MM-dd") + "&timezoneId=" + timeZoneId + "&customerTimezone=" + gmtTime + "&dst=" + dayLightSaving + "&resultType=getSlots";
                }
                else
                {
                    var startDateValue = startDate.SelectedDate.Value;
                    var lastDayDate = new DateTime(startDateValue.Year, startDateValue.Month, DateTime.DaysInMonth(startDateValue.Year, startDateValue.Month));
                    apiSearchString = "&customerId=" + Xamarin.Forms.Application.Current.Properties["customerId"].ToString() + "&serviceId=" + _serviceId + "&locationId=" + _locationId.ToString() + "&resourceId=" + _resourceId + "" +
                               "&startDate=" + startDateValue.ToString("yyyy-MM-dd") + "&endDate=" + lastDayDate.ToString("yyyy-MM-dd") + "&timezoneId=" + timeZoneId + "&customerTimezone=" + gmtTime + "&dst=" + dayLightSaving + "&resultType=getSlots";
                }

                var _appointmentSlotItemModelEnumList = await _appointmentBusiness.GetAppointmentSlotListNew(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), apiSearchString);
                this._appointmentSlotItemModelList = _appointmentSlotItemModelEnumList.ToList();
                var appointmentSlotItemModel = new AppointmentSlotModelNew();
                if (!startDate.SelectedDate.HasValue)
                {
                    // Each returned date string is parsed and compared by day against the chosen
                    // day, and the first match is the one shown.
                    appointmentSlotItemModel = _appointmentSlotItemModelEnumList.Where(t => DateTime.Parse(t.date).Date == this.startDate.MinDate.Value).FirstOrDefault();
                }
                else
                {
                    appointmentSlotItemModel = _appointmentSlotItemModelEnumList.Where(t => DateTime.Parse(t.date).Date == this.startDate.SelectedDate.Value).FirstOrDefault();
                }
                if (appointmentSlotItemModel != null)
                {
                    // Special dates are replaced only when the day's entry lists some. Otherwise
                    // the calendar keeps its previous marks.
                    if (appointmentSlotItemModel.SpecialModelList.Count > 0)
                    {
                        AddSpecialDateWithList(appointmentSlotItemModel.SpecialModelList);
                    }

                    // Next is offered when at least one of the three parts of the day has a slot.
                    if (appointmentSlotItemModel.MorningSlotModelList.Count > 0 || appointmentSlotItemModel.AfternoonSlotModelList.Count > 0 || appointmentSlotItemModel.EveningSlotModelList.Count > 0)
                    {
                        noRecordsMessage.IsVisible = false;
                        slNext.IsVisible = true;
                        MorningSlotList = appointmentSlotItemModel.MorningSlotModelList;
                        AfternoonSlotList = appointmentSlotItemModel.AfternoonSlotModelList;
                        EveningSlotList = appointmentSlotItemModel.EveningSlotModelList;
                    }
                    else
                    {
                        noRecordsMessage.IsVisible = true;
                        slNext.IsVisible = false;
                        MorningSlotList = new List<MorningSlotModel>();
                        AfternoonSlotList = new List<AfternoonSlotModel>();
                        EveningSlotList = new List<EveningSlotModel>();
                    }
                }
                else
                {
                    // No entry for this day, so the lists are emptied and the rebuild below draws
                    // no buttons.
                    noRecordsMessage.IsVisible = true;
                    slNext.IsVisible = false;
                    MorningSlotList = new List<MorningSlotModel>();
                    AfternoonSlotList = new List<AfternoonSlotModel>();
                    EveningSlotList = new List<EveningSlotModel>();
                }

                // The rebuild always runs, so buttons from the previous day are cleared even when
                // all three lists are empty.
                GetMorningSlotList();
                GetAfternoonSlotList();
                GetEveningSlotList();
                AppointmentSlotListLoader.IsRunning = false;
                AppointmentSlotListLoader.IsVisible = false;
            }
            catch (Exception exception)
            {
                var ss = exception.Message;
                // The rows are cleared here because the builders may not have run before the
                // failure.
                morningslotlayout.Children.Clear();
                afternoonslotlayout.Children.Clear();
                eveningslotlayout.Children.Clear();
                noRecordsMessage.IsVisible = true;
                slNext.IsVisible = false;
                AppointmentSlotListLoader.IsRunning = false;
                AppointmentSlotListLoader.IsVisible = false;
            }
        }

        /// <summary>
        /// Hides the no-records message and reloads with the stored zone. Before the timezone chain
        /// finishes, those fields are null.
        /// </summary>
        private void DatePicker_DateSelected(object sender, DateTimeEventArgs e)
        {
            this.noRecordsMessage.IsVisible = false;
            GetDataHandler(timeZoneId, dst, gmtTime);
        }

        /// <summary>
        /// Replaces the calendar's special dates. Each listed date becomes unselectable, is drawn
        /// in the NA date color and gets a small "NA" label aligned top-right in the NA display
        /// color.
        /// </summary>
        public void AddSpecialDateWithList(List<SpecialDateModel> list)
        {
            List<XamForms.Controls.SpecialDate> datetimes = new List<SpecialDate>();
            // Both color resources must exist as Color values. A missing one makes the casts below
            // throw, which GetDataHandler's catch handles when the call comes from there.
            _ = Xamarin.Forms.Application.Current.Resources.TryGetValue("CalendarNADateTextColor", out var calendarNADateTextColor);
            _ = Xamarin.Forms.Application.Current.Resources.TryGetValue("CalendarNADisplayTextColor", out var calendarNADisplayTextColor);
            // Cleared before the new list is assigned, so only dates from this list stay marked.
            this.startDate.SpecialDates.Clear();
            foreach (var speciaDate in list)
            {
                var specialDt = new SpecialDate(speciaDate.Date)
                {
                    Selectable = false,
                    TextColor = (Color)calendarNADateTextColor,
                    BackgroundPattern = new BackgroundPattern(1)
                    {
                        Pattern = new List<Pattern>() {
                        new Pattern()
                        {
                            WidthPercent=1,
                            HeightPercent=1,
                             Text="NA",
                             TextColor = (Color)calendarNADisplayTextColor,
                               TextSize=10,
                               TextAlign = TextAlign.Top | TextAlign.Right,
                        }
                                },
                    }
                };
                datetimes.Add(specialDt);
            }

            this.startDate.SpecialDates = datetimes;
        }

        /// <summary>
        /// Redraws the morning row from MorningSlotList, with one styled button per slot. Each
        /// button shows DisplaySlotName, carries SlotName as its AutomationId and is wired to
        /// buttonSelectMorningSlots_Clicked. Exceptions are swallowed, leaving whatever buttons
        /// were already added.
        /// </summary>
        public void GetMorningSlotList()
        {
            try
            {
                // Clearing first drops the previous day's buttons, and their click handlers go
                // with them.
                morningslotlayout.Children.Clear();
                // All five colors and the Slotbuttonstyle resource must exist. A failed lookup
                // makes a cast throw into the catch below.
                _ = Xamarin.Forms.Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out var slotButtonBackgroundColor);
                _ = Xamarin.Forms.Application.Current.Resources.TryGetValue("SlotButtonTextColor", out var slotButtonTextColor);
                _ = Xamarin.Forms.Application.Current.Resources.TryGetValue("DefaultOutlineColor", out var defaultOutlineColor);
                _ = Xamarin.Forms.Application.Current.Resources.TryGetValue("SelectedSlotButtonBackgroundColor", out var selectedSlotButtonBackgroundColor);
                _ = Xamarin.Forms.Application.Current.Resources.TryGetValue("SelectedSlotButtonTextColor", out var selectedSlotButtonTextColor);
                // A null list draws nothing and simply leaves the row empty.
                if (MorningSlotList != null)
                {
                    foreach (var morning in MorningSlotList)
                    {
                        var backColor = (Color)slotButtonBackgroundColor;
                        var textColor = (Color)slotButtonTextColor;
                        if (this._userSelectedSlots != null && this._userSelectedSlots.Count > 0)
                        {
                            var pickedDate = startDate.SelectedDate.Value.Date;

                            // A slot is highlighted when SelectedSlot equals its display name and
                            // SelectedDate equals the calendar's SelectedDate by full DateTime
                            // equality, so a stored date with a time part does not match. If
                            // selections exist but the calendar has no date, .Value throws and the
                            // catch stops the row.
                            var selectedSlot = this._userSelectedSlots.Where(s => s.SelectedSlot == morning.DisplaySlotName && s.SelectedDate == this.startDate.SelectedDate.Value).Any();
                            if (selectedSlot)
                            {
                                backColor = (Color)selectedSlotButtonBackgroundColor;
                                textColor = (Color)selectedSlotButtonTextColor;
                            }
                        }

                        Button btnSlotsMorning = new Button()
                        {
                            Style = (Style)Xamarin.Forms.Application.Current.Resources["Slotbuttonstyle"],
                            Text = morning.DisplaySlotName,
                            AutomationId = morning.SlotName,
                            BackgroundColor = backColor,
                            TextColor = textColor,
                            BorderWidth = 1,
                            BorderColor = (Color)defaultOutlineColor,

                        };

                        btnSlotsMorning.Clicked += buttonSelectMorningSlots_Clicked;
                        this.morningslotlayout.Children.Add(btnSlotsMorning);
                    }
                }
            }
            catch (Exception exception)
            {
                var ss = exception.Message;
            }
        }

        /// <summary>
        /// The afternoon version of GetMorningSlotList: it rebuilds afternoonslotlayout from
        /// AfternoonSlotList and wires each button to buttonSelectAfternoonSlots_Clicked.
        /// </summary>
        public void GetAfternoonSlotList()
        {
            try
            {
                afternoonslotlayout.Children.Clear();
                _ = Xamarin.Forms.Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out var slotButtonBackgroundColor);
                _ = Xamarin.Forms.Application.Current.Resources.TryGetValue("SlotButtonTextColor", out var slotButtonTextColor);
                _ = Xamarin.Forms.Application.Current.Resources.TryGetValue("DefaultOutlineColor", out var defaultOutlineColor);
                _ = Xamarin.Forms.Application.Current.Resources.TryGetValue("SelectedSlotButtonBackgroundColor", out var selectedSlotButtonBackgroundColor);
                _ = Xamarin.Forms.Application.Current.Resources.TryGetValue("SelectedSlotButtonTextColor", out var selectedSlotButtonTextColor);
                if (AfternoonSlotList != null)
                {
                    foreach (var afternoon in AfternoonSlotList)
                    {
                        var backColor = (Color)slotButtonBackgroundColor;
                        var textColor = (Color)slotButtonTextColor;
                        if (this._userSelectedSlots != null && this._userSelectedSlots.Count > 0)
                        {
                            var pickedDate = startDate.SelectedDate.Value.Date;

                            // Uses the same name-and-exact-date matching as the morning row to
                            // choose the highlighted colors.
                            var selectedSlot = this._userSelectedSlots.Where(s => s.SelectedSlot == afternoon.DisplaySlotName && s.SelectedDate == this.startDate.SelectedDate.Value).Any();
                            if (selectedSlot)
                            {
                                backColor = (Color)selectedSlotButtonBackgroundColor;
                                textColor = (Color)selectedSlotButtonTextColor;
                            }
                        }
                        Button btnSlotsAfternoon = new Button()
                        {
                            Style = (Style)Xamarin.Forms.Application.Current.Resources["Slotbuttonstyle"],
                            Text = afternoon.DisplaySlotName,
                            AutomationId = afternoon.SlotName,
                            BackgroundColor = backColor,
                            TextColor = textColor,
                            BorderWidth = 1,
                            BorderColor = (Color)defaultOutlineColor
                        };

                        // Buttons are recreated on every load, so each new button gets exactly one
                        // handler.
                        btnSlotsAfternoon.Clicked += buttonSelectAfternoonSlots_Clicked;
                        this.afternoonslotlayout.Children.Add(btnSlotsAfternoon);
                    }
                }
            }
            catch (Exception exception)
            {
                var ss = exception.Message;
            }
        }

        /// <summary>
        /// The evening version of GetMorningSlotList: it rebuilds eveningslotlayout from
        /// EveningSlotList and wires each button to buttonSelectEveningSlots_Clicked.
        /// </summary>
        public void GetEveningSlotList()
        {
            try
            {
                eveningslotlayout.Children.Clear();
                _ = Xamarin.Forms.Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out var slotButtonBackgroundColor);
                _ = Xamarin.Forms.Application.Current.Resources.TryGetValue("SlotButtonTextColor", out var slotButtonTextColor);
                _ = Xamarin.Forms.Application.Current.Resources.TryGetValue("DefaultOutlineColor", out var defaultOutlineColor);
                _ = Xamarin.Forms.Application.Current.Resources.TryGetValue("SelectedSlotButtonBackgroundColor", out var selectedSlotButtonBackgroundColor);
                _ = Xamarin.Forms.Application.Current.Resources.TryGetValue("SelectedSlotButtonTextColor", out var selectedSlotButtonTextColor);
                if (EveningSlotList != null)
                {
                    foreach (var evening in EveningSlotList)
                    {
                        var backColor = (Color)slotButtonBackgroundColor;
                        var textColor = (Color)slotButtonTextColor;
                        if (this._userSelectedSlots != null && this._userSelectedSlots.Count > 0)
                        {
                            var pickedDate = startDate.SelectedDate.Value.Date;

                            // Uses the same name-and-exact-date matching as the other rows. A null
                            // calendar date with selections present throws here and ends the row
                            // early.
                            var selectedSlot = this._userSelectedSlots.Where(s => s.SelectedSlot == evening.DisplaySlotName && s.SelectedDate == this.startDate.SelectedDate.Value).Any();
                            if (selectedSlot)
                            {
                                backColor = (Color)selectedSlotButtonBackgroundColor;
                                textColor = (Color)selectedSlotButtonTextColor;
                            }
                        }

                        Button btnSlots = new Button()
                        {
                            Style = (Style)Xamarin.Forms.Application.Current.Resources["Slotbuttonstyle"],
                            Text = evening.DisplaySlotName,
                            AutomationId = evening.SlotName,
                            BackgroundColor = backColor,
                            TextColor = textColor,
                            BorderWidth = 1,
                            BorderColor = (Color)defaultOutlineColor
                        };

                        // The handler is attached before the button is added, so a button is
                        // already wired when it first appears in the row.
                        btnSlots.Clicked += buttonSelectEveningSlots_Clicked;
                        this.eveningslotlayout.Children.Add(btnSlots);
                    }
                }
            }
            catch (Exception exception)
            {
                var ss = exception.Message;
            }
        }

        #endregion
    }
}
