/*
 * Handles slot selection and navigation for an appointment calendar page. Tapping a slot button
 * adds it to, or removes it from, two lists that are kept in step: _userSelectedSlots holds the
 * models and objSlots holds the matching key strings. Button colours are read from application
 * resources. When the item is not multi-tasking, each pick is checked through the appointment
 * business layer, and a warning clears the selection and reloads the slots. The arrow handlers
 * clear the shown slots and ask for unavailable dates in the newly shown month. Next either opens
 * the provider slots page or builds a summary from the key strings and opens the review page.
 */
using System;
using BaseXamarinApp.Business;
using BaseXamarinApp.Custom;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.Login;
using Xamarin.Forms;
using System.Collections.Generic;
using Xamarin.Forms.Xaml;
using System.Linq;
using Plugin.InputKit.Shared.Controls;

namespace BaseXamarinApp.Views.Appointment
{
    public partial class AppointmentSlotListNewPage : ContentPage
    {
        #region Events
        /// <summary>
        /// Toggles one slot and keeps the button colours, both selection lists and the Next panel
        /// consistent. Any failure, including a null calendar selection or a missing colour
        /// resource, ends in the catch block, which resets the selection and reloads.
        /// </summary>
        private async void buttonSelectSlots_Clicked(object sender, EventArgs e)
        {
            try
            {
                slNext.IsVisible = true;
                noRecordsMessage.IsVisible = false;
                string Slots = "";
                var slotButton = sender as Button;
                string selectedSlotName = slotButton.AutomationId.ToString();
                // The (Color) casts below need every one of these keys to exist. If a key is
                // missing, TryGetValue leaves the variable null and the unboxing cast throws into
                // the catch.
                Application.Current.Resources.TryGetValue("SelectedSlotButtonBackgroundColor", out var SelectedSlotButtonBackgroundColor);
                Application.Current.Resources.TryGetValue("SelectedSlotButtonTextColor", out var SelectedSlotButtonTextColor);
                Application.Current.Resources.TryGetValue("DefaultOutlineColor", out var DefaultOutlineColor);
                Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out var SlotButtonBackgroundColor);
                Application.Current.Resources.TryGetValue("SlotButtonTextColor", out var SlotButtonTextColor);

                AppointmentSlotListLoader.IsRunning = true;
                AppointmentSlotListLoader.IsVisible = true;

                var sel_slot = new SelectedSlotsModel();
                // The key is built from the selected date formatted as "ddd, dd MMM yyyy", the
                // button text, a "$" separator, the same date again and the AutomationId. For
                // button text "10:00 AM" and id "S1" it becomes "<date> , 10:00 AM$<date> , S1".
                // The Next handler parses the part before "$" as a DateTime, so that part must
                // stay parseable.
                Slots = startDate.Selecteddatetime.Value.ToString("ddd, dd MMM yyyy") + " , " + slotButton.Text.ToString() + "$" + startDate.Selecteddatetime.Value.ToString("ddd, dd MMM yyyy") + " , " + slotButton.AutomationId.ToString();
                sel_slot.SelectedDate = startDate.Selecteddatetime.Value;
                sel_slot.SelectedSlot = slotButton.Text.ToString();
                sel_slot.SelectedDateSlot = Slots;

                if (CommonSlotModelAllList != null)
                {
                    // The button's AutomationId is matched against SlotName in the full slot list
                    // to copy the resource and actual slot time. With no match, those fields keep
                    // their defaults.
                    var slot = CommonSlotModelAllList.Where(c => c.SlotName == selectedSlotName).FirstOrDefault();
                    if (slot != null)
                    {
                        sel_slot.ResourceId = slot.ResourceId;
                        sel_slot.ResourceName = slot.ResourceName;
                        sel_slot.ActualSlot = slot.ActualSlot;
                    }
                }

                // For single booking, every button is reset to the unselected colours and both
                // lists are emptied first, so at most one slot stays selected. Because the lists
                // are already empty, the membership test below finds nothing, and tapping the
                // selected slot selects it again instead of clearing it.
                if (!_selectedAppoinmentItemModel.MultipleBooking)
                {
                    if (_userSelectedSlots != null && _userSelectedSlots.Count > 0)
                    {
                        foreach (Button child in slotlayout.Children)
                        {
                            if (child.GetType() == typeof(Button))
                            {
                                child.BackgroundColor = (Color)SlotButtonBackgroundColor;
                                ((Button)child).TextColor = (Color)SlotButtonTextColor;
                                ((Button)child).BorderWidth = 1;
                                ((Button)child).BorderColor = (Color)DefaultOutlineColor;
                            }
                        }
                        _userSelectedSlots.Clear();
                    }
                    if (objSlots.Count() > 0)
                    {
                        objSlots.Clear();
                    }
                }

                // A slot that is already held is deselected: its colours are restored and it is
                // removed from both lists. Any other slot is selected.
                if (_userSelectedSlots != null && _userSelectedSlots.Count > 0 && _userSelectedSlots.Where(c => c.SelectedDateSlot.Contains(Slots)).Any())
                {
                    slotButton.BackgroundColor = (Color)SlotButtonBackgroundColor;
                    slotButton.TextColor = (Color)SlotButtonTextColor;
                    slotButton.BorderWidth = 1;
                    slotButton.BorderColor = (Color)DefaultOutlineColor;
                    var slot = _userSelectedSlots.Where(i => i.SelectedDateSlot == Slots).FirstOrDefault();
                    _userSelectedSlots.Remove(slot);
                    objSlots.Remove(Slots);
                }
                else
                {
                    // The model list may start out null. It is created only when the first slot is
                    // added.
                    if (_userSelectedSlots == null)
                        _userSelectedSlots = new List<SelectedSlotsModel>();

                    slotButton.BackgroundColor = (Color)SelectedSlotButtonBackgroundColor;
                    slotButton.TextColor = (Color)SelectedSlotButtonTextColor;
                    slotButton.BorderWidth = 1;
                    slotButton.BorderColor = (Color)DefaultOutlineColor;
                    _userSelectedSlots.Add(sel_slot);
                    objSlots.Add(Slots);
                }

                // The server check runs only for items that are not multi-tasking. The query
                // fragment joins the requested date in yyyy-MM-dd form with a space and
                // ActualSlot, and carries the customer, service, location, resource and time zone
                // ids.
                if (_selectedAppoinmentItemModel.MultiTasking == false)
                {
                    var endpoint = "&customerId=" + _customerId + "&serviceId=" + _serviceId + "&locationId=" + _locationId.ToString()
                      + "&resourceId=" + sel_slot.ResourceId + "&customerTimezoneId=" + timeZoneId + "&requestedSlot="
                      + startDate.Selecteddatetime.Value.ToString("yyyy-MM-dd") + " " + sel_slot.ActualSlot.ToString();

                    var warning = await _appointmentBusiness.CheckSelectedSlot(_username, _apiKey, endpoint);

                    // An empty reply or "success", in any letter case, accepts the slot. Any other
                    // text is shown as the warning, the selection and _lastSlot are cleared, Next
                    // is hidden and the slot list is fetched again.
                    if (!string.IsNullOrEmpty(warning) && warning.ToLower() != "success")
                    {
                        slNext.IsVisible = false;
                        await DisplayAlert("Warning", warning, "OK");
                        _lastSlot = "";
                        if (_userSelectedSlots != null && _userSelectedSlots.Count > 0)
                        {
                            _userSelectedSlots.Clear();
                        }
                        if (objSlots.Count() > 0)
                        {
                            objSlots.Clear();
                        }
                        GetDataHandler(timeZoneId, dst, gmtTime);
                    }
                }

                // This is the normal exit. The catch block below hides the loader on the failure
                // path.
                AppointmentSlotListLoader.IsRunning = false;
                AppointmentSlotListLoader.IsVisible = false;
            }
            catch (Exception ex)
            {
                // The message is captured but not shown. The user sees a generic alert, and the
                // page returns to a reloaded state with nothing selected.
                var error = ex.Message;
                AppointmentSlotListLoader.IsRunning = false;
                AppointmentSlotListLoader.IsVisible = false;
                slNext.IsVisible = false;
                _lastSlot = "";
                _userSelectedSlots?.Clear();
                objSlots?.Clear();
                await DisplayAlert("Warning", "Unable to select this slot. Please try again.", "OK");
                GetDataHandler(timeZoneId, dst, gmtTime);
            }
        }
        /// <summary>
        /// Continues from the selection, either to the provider slots page or to the review page.
        /// </summary>
        private async void TapGestureRecognizernext_TappedNext(object sender, EventArgs e)
        {
            // _userTapped rejects repeated taps while a navigation push in the else branch is
            // still awaited.
            if (_userTapped)
            {
                return;
            }
            try
            {
                // For the new booking process, the selection lists are not used here. The date
                // passed on is the selected date, or MinDate when nothing is selected, formatted
                // as yyyy-MM-dd, together with _lastSlot and the time zone values.
                if (_selectedAppoinmentItemModel.NewBookingProcess == true)
                {
                    string format = string.Empty;

                    if (!startDate.Selecteddatetime.HasValue)
                    {
                        format = startDate.MinDate.Value.ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        format = startDate.Selecteddatetime.Value.ToString("yyyy-MM-dd");
                    }

                    await Navigation.PushAsync(new AppointmentProviderSlotsListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _selectedAppoinmentItemModel, timeZoneId, format, gmtTime, dst, _lastSlot, _locationId, timeZoneName, _maximumallowedpersonsModel, _maxallowSelected));
                }
                else
                {
                    // The guard flag is raised only on this branch. The new booking branch above
                    // does not set it.
                    _userTapped = true;
                    if (objSlots != null && objSlots.Count() > 0)
                    {
                        slotTime = "";
                        resourceName = "";
                        resourceId = "";
                        // Duplicate key strings are dropped first. Each remaining string's part
                        // before "$", "<date> , <button text>", is parsed and reformatted with the
                        // time zone name appended. The lines are joined with newlines, so two
                        // slots produce two lines in slotTime.
                        distinct = objSlots.Distinct().ToList();

                        for (int i = 0; i < distinct.Count(); i++)
                        {
                            DateTime converter = Convert.ToDateTime(distinct[i].ToString().Split("$").ToList()[0].ToString());
                            slotTime = string.IsNullOrEmpty(slotTime) ? converter.ToString("ddd, dd MMM yyyy hh:mm tt") + "  (" + timeZoneName.ToString() + ")" : slotTime + "\n" + converter.ToString("ddd, dd MMM yyyy hh:mm tt") + "  (" + timeZoneName.ToString() + ")";
                        }
                        // After the loop, resourceName and resourceId hold the values of the last
                        // model in _userSelectedSlots.
                        foreach (SelectedSlotsModel slot in _userSelectedSlots)
                        {
                            resourceName = slot.ResourceName;
                            resourceId = slot.ResourceId;
                        }

                        await Navigation.PushAsync(new AppointmentReviewPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), App.Resolve<IAddressBusiness>(), _selectedAppoinmentItemModel, _maximumallowedpersonsModel, _maxallowSelected));
                    }
                    else
                    {
                        // This alert appears when no slot key strings are held.
                        await DisplayAlert("Warning", "Select Slot..", "OK");
                    }
                }
                // The catch below also clears the flag, so an exception does not leave Next
                // blocked.
                _userTapped = false;
            }
            catch (Exception ex)
            {
                var error = ex.Message;
                _userTapped = false;
            }
        }
        /// <summary>
        /// Clears the shown slots and hides Next on backward month navigation. When the shown month
        /// is the current month, MinDate and the selection are reset to today. The unavailable-date
        /// range then runs from today to one month later minus a day, for example from the 10th to
        /// the 9th of the next month, and the slot list is reloaded. For any other month, the range
        /// is the whole calendar month and the slots are not reloaded.
        /// </summary>
        private void startDate_LeftArrowClicked(object sender, XamForms.Controls.DateTimeEventArgs e)
        {
            slNext.IsVisible = false;
            lblmore.IsEnabled = true;
            slotlayout.IsVisible = true;
            noRecordsMessage.IsVisible = false;
            var custom = sender as XamForms.Controls.CalendarButton;
            slotlayout.Children.Clear();
            if (DateTime.Now.Date.Month == e.DateTime.Month && DateTime.Now.Date.Year == e.DateTime.Year)
            {
                startDate.MinDate = DateTime.Now.Date;
                startDate.Selecteddatetime = DateTime.Now.Date;
                DateTime start = startDate.Selecteddatetime.Value;

                var startDate1 = startDate.Selecteddatetime.Value.AddMonths(1);
                DateTime LastDayOfMonth = startDate1.AddDays(-1);
                // The unavailable-date lookup is skipped when the stored ProviderId equals this
                // specific value. The indexer needs the "ProviderId" key to be present in
                // Application.Current.Properties.
                if (Application.Current.Properties["ProviderId"].ToString() != "2669")
                {
                    GetUnavailableDates(timeZoneId, dst, gmtTime, start, LastDayOfMonth);
                }
                GetDataHandler(timeZoneId, dst, gmtTime);
            }
            else
            {
                int Month = e.DateTime.Month;
                int Year = e.DateTime.Year;
                DateTime now = DateTime.Now;
                // This spans the first to the last day of the shown month. For a 30-day month,
                // AddMonths(1).AddDays(-1) from the 1st gives the 30th.
                DateTime FirstDayOfMonth = new DateTime(Year, Month, 1);
                var startDate1 = FirstDayOfMonth.AddMonths(1);
                DateTime LastDayOfMonth = startDate1.AddDays(-1);
                if (Application.Current.Properties["ProviderId"].ToString() != "2669")
                {
                    GetUnavailableDates(timeZoneId, dst, gmtTime, FirstDayOfMonth, LastDayOfMonth);
                }
            }
        }
        /// <summary>
        /// Mirrors the left-arrow handler, with the same current-month reset and month-range logic
        /// for forward navigation.
        /// </summary>
        private void startDate_RightArrowClicked(object sender, XamForms.Controls.DateTimeEventArgs e)
        {
            slNext.IsVisible = false;
            slotlayout.IsVisible = true;
            noRecordsMessage.IsVisible = false;
            lblmore.IsEnabled = true;
            var custom = sender as XamForms.Controls.CalendarButton;
            slotlayout.Children.Clear();
            if (DateTime.Now.Date.Month == e.DateTime.Month && DateTime.Now.Date.Year == e.DateTime.Year)
            {
                startDate.MinDate = DateTime.Now.Date;
                startDate.Selecteddatetime = DateTime.Now.Date;
                DateTime start = startDate.Selecteddatetime.Value;
                var startDate1 = startDate.Selecteddatetime.Value.AddMonths(1);
                DateTime LastDayOfMonth = startDate1.AddDays(-1);
                // The same ProviderId exclusion and key requirement apply here as in the
                // left-arrow handler.
                if (Application.Current.Properties["ProviderId"].ToString() != "2669")
                {
                    GetUnavailableDates(timeZoneId, dst, gmtTime, start, LastDayOfMonth);
                }
                GetDataHandler(timeZoneId, dst, gmtTime);
            }
            else
            {
                int Month = e.DateTime.Month;
                int Year = e.DateTime.Year;
                DateTime now = DateTime.Now;
                // As before, this builds the full calendar month range for a month other than the
                // current one.
                DateTime FirstDayOfMonth = new DateTime(Year, Month, 1);
                var startDate1 = FirstDayOfMonth.AddMonths(1);
                DateTime LastDayOfMonth = startDate1.AddDays(-1);
                if (Application.Current.Properties["ProviderId"].ToString() != "2669")
                {
                    GetUnavailableDates(timeZoneId, dst, gmtTime, FirstDayOfMonth, LastDayOfMonth);
                }
            }
        }
        
        /// <summary>
        /// Disables the "more" label before reloading so it cannot be tapped again. Both arrow
        /// handlers enable it again. Exceptions are caught here and not reported to the user.
        /// </summary>
        private void TapGestureRecognizermore_TappedNext(object sender, EventArgs e)
        {
            try
            {
                lblmore.IsEnabled = false;
                GetDataHandler(timeZoneId, dst, gmtTime);
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }

        #endregion
    }
}
