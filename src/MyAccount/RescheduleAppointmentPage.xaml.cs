/*
 * Lets a customer move an existing booking to another day and time slot. On each appearance the
 * page resets the date to today, loads the time-zone choices, picks a default zone and fetches
 * that day's slots. Changing the zone or the date clears the shown slots and fetches again from
 * the start. Slots arrive in pages: _lastSlot holds the last shown slot and is sent as a cursor,
 * and the more link appends the next page. Tapping a slot highlights it, records it as the only
 * selection and checks it with the service, and the proceed tap sends the reschedule request for
 * it.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RescheduleAppointmentPage : ContentPage
    {
        private readonly IMyAccountBusiness _myAccountBusiness;
        private readonly IAppointmentBusiness _appointmentBusiness;
        /// <summary>
        /// These four are read from Application.Current.Properties in the constructor; the indexer
        /// throws if a key is absent, so the page cannot be built without them.
        /// </summary>
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        /// <summary>
        /// The day whose slots are shown. OnAppearing sets it before any fetch, so later code reads
        /// .Value without checking.
        /// </summary>
        DateTime? SelectedSlotDate;
        private string _timeZoneId;
        private string _dst;
        private string _gmtTime;
        private List<MorningSlotModel> MorningSlotList;
        private List<AfternoonSlotModel> AfternoonSlotList;
        private List<EveningSlotModel> EveningSlotList;

        private List<AppointmentTimeZoneItemModel> _appointmentTimeZoneItemModelList;
        private List<AppointmentSlotModelNew> _appointmentSlotItemModelList;

        string timeZoneName;
        string timezoneViewName;
        string spTimezoneId;
        private string _timezone;
        /// <summary>
        /// Holds the ActualSlot of the chosen button. It is cleared before each add, so it has at
        /// most one entry, and the proceed tap sends entry 0.
        /// </summary>
        private List<string> _selectedSlotList = new List<string>();
        private string _serviceId;
        private string _locationId;
        private string _resourceId;
        private string _serviceName;
        private string _locationName;
        private string _resourceName;
        private string _enrollId;
        private string _penality;
        /// <summary>
        /// Starts empty and is passed by GetTimeZone to both time-zone calls. GetSlotsData
        /// overwrites it with the slot query, so later time-zone loads on the same page send that
        /// query.
        /// </summary>
        string apiSearchString = "";
        /// <summary>
        /// The currently highlighted slot button, kept so its colours can be restored when another
        /// slot is tapped.
        /// </summary>
        private Button _selectedButton;
        /// <summary>
        /// The page of slots from the most recent fetch; GetSlotList draws only these.
        /// </summary>
        public List<CommonSlotModel> CommonSlotModelList;
        /// <summary>
        /// Every fetched page joined together. Slot taps look up their details here, because
        /// earlier pages stay on screen after more pages load.
        /// </summary>
        public List<CommonSlotModel> CommonSlotModelAllList;

        /// <summary>
        /// Paging cursor. Empty means start from the first slot and clear the layout; otherwise it
        /// is the ActualSlot of the last drawn button.
        /// </summary>
        string _lastSlot;
        /// <summary>
        /// The more label's XAML text, kept so GetSlotList can put it back after GetSlotsData
        /// replaces it with "Not Available".
        /// </summary>
        private string _moreText;
        private string Format { get; set; }

        public RescheduleAppointmentPage(IMyAccountBusiness myAccountBusiness, IAppointmentBusiness appointmentBusiness, string serviceName, string locationName, string resourceName, string serviceId, string locationId, string resourceId, string enrollId, string penality)
        {
            _myAccountBusiness = myAccountBusiness;
            _appointmentBusiness = appointmentBusiness;
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _serviceId = serviceId;
            _locationId = locationId;
            _resourceId = resourceId;
            _serviceName = serviceName;
            _locationName = locationName;
            _resourceName = resourceName;
            _enrollId = enrollId;
            _penality = penality;
            _lastSlot = "";
            // Must run before lblmore and bgImage are touched, because it creates those controls.
            InitializeComponent();
            _moreText = lblmore.Text;
            if(Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                // The stored string becomes an ImageSource through ImageSource's conversion from
                // string.
                bgImage.Source = (ImageSource)Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }

        protected override void OnAppearing()
        {
            // Runs on every appearance, including a return from another page, so the date goes
            // back to today and slots are reloaded.
            SelectedSlotDate = DateTime.Today;
            // Both branches write the date as MM/dd/yyyy.
            slotDateEntry.Text = (string.IsNullOrEmpty(Format) ? SelectedSlotDate.Value.Date.ToString("MM/dd/yyyy") : SelectedSlotDate.Value.Date.ToString("MM/dd/yyyy"));
            lblServiceName.Text = _serviceName;
            lblLocationName.Text = _locationName;
            lblProviderName.Text = _resourceName;

            GetTimeZone();
        }
        private async void GetTimeZone()
        {
            // Detached so that setting ItemsSource and SelectedIndex below does not raise the
            // handler and start a second slot fetch; it is reattached after the try, even when
            // loading fails.
            txtTimeZone.SelectedIndexChanged -= timeZone_SelectedIndexChanged;
            try
            {
                // Only the last returned item's values survive the loop. They decide whether the
                // default zone is the device's or the provider's.
                foreach (var item in (await _appointmentBusiness.GetCustomersViewAvailabiltiyCalenderTimeZone(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), apiSearchString)).ToList())
                {
                    timezoneViewName = item.TimezoneView;
                    spTimezoneId = item.SpTimezoneId;
                }
                _appointmentTimeZoneItemModelList = new List<AppointmentTimeZoneItemModel>();
                var list = await _appointmentBusiness.GetAppointmentTimeZonesList(_username, _apiKey, apiSearchString);
                _appointmentTimeZoneItemModelList = list.ToList();
                if (timezoneViewName == "customer")
                {
                    // Builds the device's standard offset without zero padding, e.g. UTC-5 gives
                    // "-5:0" and UTC+5:30 gives "+5:30". It uses BaseUtcOffset, so daylight saving
                    // is ignored. A match needs GmtTime in this exact form.
                    _timezone = (TimeZoneInfo.Local.BaseUtcOffset < TimeSpan.Zero ? "-" : "+") + Math.Abs(TimeZoneInfo.Local.BaseUtcOffset.Hours).ToString() + ":" + Math.Abs(TimeZoneInfo.Local.BaseUtcOffset.Minutes).ToString();
                    // Select is used for its side effect: it sets orderBy to 0 on matching zones,
                    // and ToList forces it to run. The result itself is not used.
                    var appointmentTimeZoneItemModelList = _appointmentTimeZoneItemModelList.Where(x => x.GmtTime == _timezone).Select(x => x.orderBy = 0).ToList();
                }
                else
                {
                    var appointmentTimeZoneItemModelList = _appointmentTimeZoneItemModelList.Where(x => x.Id == spTimezoneId).Select(x => x.orderBy = 0).ToList();
                }
                // Zones whose orderBy was set to 0 sort ahead of those with a larger value, so
                // index 0 below is the matched zone when one exists.
                txtTimeZone.ItemsSource = _appointmentTimeZoneItemModelList.OrderBy(c => c.orderBy).ToList();
                txtTimeZone.SelectedIndex = 0;
                timeZoneName = txtTimeZone.Items[txtTimeZone.SelectedIndex];
                var timeZoneItem = (AppointmentTimeZoneItemModel)txtTimeZone.SelectedItem;
                _timeZoneId = timeZoneItem.Id;
                _dst = timeZoneItem.DayLightSaving;
                _gmtTime = timeZoneItem.GmtTime;
                dateSelected.Text = SelectedSlotDate.Value.ToString("ddd MMM dd, yyyy");
                GetSlotsData(_timeZoneId, _dst, _gmtTime);
            }
            catch (Exception ms)
            {
                var a = ms.Message;
            }
            this.txtTimeZone.SelectedIndexChanged += timeZone_SelectedIndexChanged;
        }
        /// <summary>
        /// Runs only for user changes, because GetTimeZone detaches it while it fills the picker.
        /// </summary>
        private void timeZone_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedIndex is -1 when the picker has no selection, and SelectedItem would
                // then be null.
                if (txtTimeZone.SelectedIndex != -1)
                {
                    slotlayout.Children.Clear();
                    // Resetting the cursor makes GetSlotsData fetch from the first slot, and makes
                    // GetSlotList clear the layout.
                    _lastSlot = "";
                    lblmore.IsVisible = false;
                    var timeZone = (AppointmentTimeZoneItemModel)txtTimeZone.SelectedItem;
                    timeZoneName = txtTimeZone.Items[txtTimeZone.SelectedIndex];
                    _timeZoneId = timeZone.Id;
                    _dst = timeZone.DayLightSaving;
                    _gmtTime = timeZone.GmtTime;
                    dateSelected.Text = SelectedSlotDate.Value.ToString("ddd MMM dd, yyyy");
                    GetSlotsData(_timeZoneId, _dst, _gmtTime);
                }
            }
            catch (Exception ej)
            {
                var a = ej.Message;
            }
        }

        public void GetSlotList()
        {
            try
            {
                // A non-empty cursor means this is a follow-on page, so its buttons are added
                // after the ones already shown.
                if (string.IsNullOrEmpty(_lastSlot))
                {
                    slotlayout.Children.Clear();
                }
                // Resources are read as object and cast to Color below; a missing key leaves null
                // and the cast throws, which the catch absorbs.
                Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out object slotButtonBackgroundColor);
                Application.Current.Resources.TryGetValue("SlotButtonTextColor", out object slotButtonTextColor);
                Application.Current.Resources.TryGetValue("DefaultOutlineColor", out object slotButtonOutLineColor);
                if (CommonSlotModelList != null)
                {
                    foreach (var item in CommonSlotModelList)
                    {
                        // AutomationId carries SlotName, which the click handler uses as the key
                        // into CommonSlotModelAllList.
                        Button buttonSlots = new Button
                        {
                            Style = (Style)Application.Current.Resources["Slotbuttonstyle"],
                            Text = item.DisplaySlotName,
                            AutomationId = item.SlotName,
                            BackgroundColor = (Color)slotButtonBackgroundColor,
                            TextColor = (Color)slotButtonTextColor,
                            BorderWidth = 1,
                            BorderColor = (Color)slotButtonOutLineColor,
                        };
                        buttonSlots.Clicked += buttonSlots_Clicked;
                        slotlayout.Children.Add(buttonSlots);
                        // After the loop this holds the last item's ActualSlot, which the next
                        // "more" fetch sends as lastSlot.
                        _lastSlot = item.ActualSlot;
                    }
                    // Once more than 30 slots have been loaded, the view scrolls to the more
                    // label. The scroll is not awaited.
                    if(CommonSlotModelAllList != null && CommonSlotModelAllList.Count() > 30)
                    {
                        listScrollView.ScrollToAsync(lblmore, ScrollToPosition.End, true);
                    }
                    // Restores the text in case an empty page earlier set it to "Not Available".
                    lblmore.Text = _moreText;
                    lblmore.IsVisible = true;
                }
                else
                {
                    lblmore.IsVisible = false;
                }
            }
            catch (Exception es)
            {
                var s1 = es.Message;
            }
        }

        private async void buttonSlots_Clicked(object sender, EventArgs e)
        {
            try
            {
                Button btnSelected = sender as Button;
                SelectedSlotsModel selectedSlotsModel = new SelectedSlotsModel();
                selectedSlotsModel.SelectedDate = SelectedSlotDate.Value;
                selectedSlotsModel.SelectedSlot = btnSelected.Text.ToString();
                selectedSlotsModel.SelectedDateSlot = btnSelected.AutomationId.ToString();
                if (CommonSlotModelAllList != null)
                {
                    // FirstOrDefault takes the first slot with this SlotName in the combined list.
                    // If none matches, the resource and ActualSlot stay unset.
                    var commonSlotModelList = CommonSlotModelAllList.Where(c => c.SlotName == btnSelected.AutomationId.ToString()).FirstOrDefault();
                    if (commonSlotModelList != null)
                    {
                        selectedSlotsModel.ResourceId = commonSlotModelList.ResourceId;
                        selectedSlotsModel.ResourceName = commonSlotModelList.ResourceName;
                        selectedSlotsModel.ActualSlot = commonSlotModelList.ActualSlot;
                    }
                }
                var actualslotAppointment = selectedSlotsModel.ActualSlot;
                _selectedSlotList.Clear();
                // Returns the previously chosen button to the default slot colours before the new
                // one is highlighted.
                if (_selectedButton != null)
                {
                    Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out object slotButtonBackgroundColor);
                    Application.Current.Resources.TryGetValue("SlotButtonTextColor", out object slotButtonTextColor);
                    Application.Current.Resources.TryGetValue("DefaultOutlineColor", out object slotButtonOutLineColor);
                    _selectedButton.BackgroundColor = (Color)slotButtonBackgroundColor;
                    _selectedButton.TextColor = (Color)slotButtonTextColor;
                    _selectedButton.BorderWidth = 1;
                    _selectedButton.BorderColor = (Color)slotButtonOutLineColor;
                }
                Application.Current.Resources.TryGetValue("SelectedSlotButtonBackgroundColor", out object selectedSlotButtonBackgroundColor);
                Application.Current.Resources.TryGetValue("SelectedSlotButtonTextColor", out object selectedSlotButtonTextColor);
                Application.Current.Resources.TryGetValue("DefaultOutlineColor", out object selectedSlotButtonOutLineColor);
                btnSelected.BackgroundColor = (Color)selectedSlotButtonBackgroundColor;
                btnSelected.TextColor = (Color)selectedSlotButtonTextColor;
                btnSelected.BorderWidth = 1;
                btnSelected.BorderColor = (Color)selectedSlotButtonOutLineColor;
                _selectedSlotList.Add(actualslotAppointment);
                _selectedButton = btnSelected;

                //Check slot selected availability
                var apiSearchString = "&customerId=" + _customerId + "&serviceId=" + _serviceId + "&locationId=" + _locationId.ToString() + "&resourceId=" + selectedSlotsModel.ResourceId + "&customerTimezoneId=" + _timeZoneId + "&requestedSlot=" + SelectedSlotDate.Value.ToString("yyyy-MM-dd") + " " + selectedSlotsModel.ActualSlot.ToString();
                // Asks the service whether the chosen slot, sent as "yyyy-MM-dd" plus ActualSlot
                // in the chosen zone, can still be booked. This local query string hides the field
                // of the same name, so the field is left unchanged.
                var checkSelectedSlot = await _appointmentBusiness.CheckSelectedSlot(_username, _apiKey, apiSearchString);
                // An empty reply or "success" in any letter case counts as available. Any other
                // text is shown to the user as the reason.
                if (!string.IsNullOrEmpty(checkSelectedSlot) && checkSelectedSlot.ToLower() != "success")
                {
                    await DisplayAlert("Warning", checkSelectedSlot, "OK");
                    // Clears the selection and the cursor, then reloads, so GetSlotList redraws
                    // the day from its first slot.
                    _lastSlot = "";
                    if (_selectedSlotList.Count() > 0)
                    {
                        _selectedSlotList.Clear();
                    }
                    GetSlotsData(_timeZoneId, _dst, _gmtTime);
                }
            }
            catch (Exception er)
            {
                var v = er.Message;
            }
        }

        async void TapGestureRecognizerPROCEED_Tapped(object sender, EventArgs e)
        {
            try
            {
                bool isSucess = false;
                // Proceeds only after a slot was tapped; otherwise the "Select Slot.." popup is
                // shown.
                if(_selectedSlotList != null && _selectedSlotList.Count > 0)
                {
                    // slotTime is the ActualSlot stored by the click handler, and the date is the
                    // currently selected day.
                    var apiSearchString = "&customerId=" + _customerId + "&appointmentId=" + _enrollId + "&slotDate=" + SelectedSlotDate.Value.ToString("yyyy-MM-dd") + "&slotTime=" + _selectedSlotList[0].ToString() + "&serviceId=" + _serviceId + "&penalty=" + _penality;
                    var result = await _myAccountBusiness.RescheduleAppointment(_username, _apiKey, apiSearchString);
                    // Only the exact lowercase "success" counts here. Any other reply ends the tap
                    // without a message.
                    if (!string.IsNullOrEmpty(result) && result.ToString() == "success")
                    {
                        isSucess = true;
                    }
                    if(isSucess)
                    {
                        AlertPopup alertPopup1 = new AlertPopup("A", "Purchased item has been rescheduled.", true, 50, 30);
                        alertPopup1.Show();
                        // After success the page opens the purchases page with freshly resolved
                        // business services.
                        await Navigation.PushAsync(new MyPurchaseNewPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<IMyAccountBusiness>(), false));
                    }
                    
                }
                else
                {
                    AlertPopup alertPopup = new AlertPopup("A", "Select Slot..", false, 140, 100);
                    alertPopup.Show();
                }
            }
            catch (Exception er)
            {
                var er1 = er.Message;
                // Any exception from building the request or calling the service ends in this
                // generic alert.
                await DisplayAlert("Error", "Unable to reschedule the appointment.", "OK");
            }
        }
        private async void GetSlotsData(string timeZoneId, string dayLightSaving, string gmtTime)
        {
            try
            {
                // The loader is shown first and hidden on both the success and failure paths
                // below.
                SlotListLoader.IsRunning = true;
                SlotListLoader.IsVisible = true;
                _appointmentSlotItemModelList = new List<AppointmentSlotModelNew>();
                if (SelectedSlotDate.HasValue)
                {
                    // Start and end are the same day, so one date's slots are requested. lastSlot
                    // is empty for the first page, or the last shown slot for the next one.
                    apiSearchString = "&customerId=" + _customerId + "&serviceId=" + _serviceId + "&locationId=" + _locationId.ToString() + "&resourceId=" + _resourceId + "&startDate=" + SelectedSlotDate.Value.ToString("yyyy-MM-dd") + "&endDate=" + SelectedSlotDate.Value.ToString("yyyy-MM-dd") + "&timezoneId=" + timeZoneId + "&customerTimezone=" + gmtTime + "&dst=" + dayLightSaving+ "&resultType=getSlots&lastSlot="+ _lastSlot;
                }
                else
                {
                    apiSearchString = "&customerId=" + _customerId + "&serviceId=" + _serviceId + "&locationId=" + _locationId.ToString() + "&resourceId=" + _resourceId + "&startDate=" + SelectedSlotDate.Value.ToString("yyyy-MM-dd") + "&endDate=" + SelectedSlotDate.Value.ToString("yyyy-MM-dd") + "&timezoneId=" + timeZoneId + "&customerTimezone=" + gmtTime + "&dst=" + dayLightSaving+ "&resultType=getSlots&lastSlot=" + _lastSlot;
                }
                // Because this method is async void, callers cannot await it or catch its errors;
                // failures are handled only by this try.
                var list = await _appointmentBusiness.GetAppointmentSlotListWith10Slots(_username, _apiKey, apiSearchString);
                _appointmentSlotItemModelList = list.ToList();
                var selectedDateSlots = new AppointmentSlotModelNew();
                // Picks the entry whose date string, parsed with the current culture, falls on the
                // selected day.
                selectedDateSlots = list.Where(t => DateTime.Parse(t.date).Date == SelectedSlotDate.Value).FirstOrDefault();
                if (selectedDateSlots != null)
                {
                    var isSpecialCount = selectedDateSlots.SpecialModelList.Count;
                    if (selectedDateSlots.DateSlotModelList.Count > 0)
                    {
                        noRecordsMessage.IsVisible = false;
                        slNext.IsVisible = true;
                        // The new page replaces CommonSlotModelList for drawing and is appended to
                        // CommonSlotModelAllList for lookups.
                        CommonSlotModelList = selectedDateSlots.DateSlotModelList;
                        // On the first page both fields point to the same list. Later pages build
                        // a new joined list, so the current page list is not changed.
                        if (CommonSlotModelAllList == null)
                        {
                            CommonSlotModelAllList = CommonSlotModelList;
                        }
                        else
                        {
                            var joined = CommonSlotModelAllList.Concat(CommonSlotModelList).ToList();
                            CommonSlotModelAllList = joined.ToList();
                        }
                        GetSlotList();
                    }
                    else
                    {
                        noRecordsMessage.IsVisible = true;
                        slNext.IsVisible = true;
                        // An empty page leaves lblmore's visibility as it was. After earlier pages
                        // it stays shown and reads "Not Available" instead of offering more.
                        lblmore.Text = "Not Available";
                    }
                }
                else
                {
                    // No entry for the selected day shows the no-records message and leaves the
                    // current buttons as they are.
                    noRecordsMessage.IsVisible = true;
                }
                // The loader is hidden here on the success path and in the catch on failure.
                SlotListLoader.IsRunning = false;
                SlotListLoader.IsVisible = false;
            }
            catch (Exception ef)
            {
                var v = ef.Message;
                SlotListLoader.IsRunning = false;
                SlotListLoader.IsVisible = false;
                await DisplayAlert("Error", "Unable to load slots.", "OK");
            }
            // Runs after both the success and failure paths, re-enabling the more label that
            // TapGestureRecognizermore_TappedNext disables.
            lblmore.IsEnabled = true;
        }
        /// <summary>
        /// The text entry is only a display: focus is moved away and passed to the hidden
        /// DatePicker, which is made visible just long enough to open its dialog.
        /// </summary>
        private void DATEText_OnFocused(object sender, FocusEventArgs e)
        {
            slotDateEntry.Unfocus();
            appointmentDate.IsVisible = true;
            appointmentDate.Focus();
            appointmentDate.IsVisible = false;
        }

        private void appointmentDate_OnDateSelected(object sender, DateChangedEventArgs e)
        {
            // A new date resets the cursor and clears the buttons, then fetches from the first
            // slot using the current zone.
            SelectedSlotDate = e.NewDate;
            slotDateEntry.Text = (string.IsNullOrEmpty(Format) ? e.NewDate.Date.ToString("MM/dd/yyyy") : e.NewDate.Date.ToString("MM/dd/yyyy"));
            dateSelected.Text = SelectedSlotDate.Value.ToString("ddd MMM dd, yyyy");
            slotlayout.Children.Clear();
            _lastSlot = "";
            lblmore.IsVisible = false;
            GetSlotsData(_timeZoneId, _dst, _gmtTime);
        }



        /// <summary>
        /// Same picker-opening steps as DATEText_OnFocused, for a tap on the calendar icon.
        /// </summary>
        private void TapGestureRecognizerCalendar_Tapped(object sender, EventArgs e)
        {
            slotDateEntry.Unfocus();
            appointmentDate.IsVisible = true;
            appointmentDate.Focus();
            appointmentDate.IsVisible = false;
        }
        /// <summary>
        /// Fetches the next page. _lastSlot is left as GetSlotList set it, so the service continues
        /// after the last shown slot and the new buttons are appended.
        /// </summary>
        private void TapGestureRecognizermore_TappedNext(object sender, EventArgs e)
        {
            try
            {
                // Disabled to block repeat taps while a fetch is running; GetSlotsData enables it
                // again when it finishes.
                lblmore.IsEnabled = false;
                // This try catches only what is thrown before GetSlotsData's first await; later
                // errors are handled inside GetSlotsData.
                GetSlotsData(_timeZoneId, _dst, _gmtTime);
            }
            catch (Exception e3)
            {
                var e4 = e3.Message;
            }
        }
    }
}
