/*
 * Handles slot selection for the date picked in the startDate calendar and moves on to the
 * quantity page. Each of the three click handlers builds a key from the date, the button text and
 * its AutomationId. It then either deselects a matching pick, or selects the button and drops
 * whatever the other two remembered buttons held. _userSelectedSlots (models) and objSlots (key
 * strings) change together, and btnMorning, btnAfternoon and btnEvening hold the last button
 * clicked in each group. The calendar arrow handlers clear the slot layouts and reload unavailable
 * dates through GetUnavailableDates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using CarouselView.FormsPlugin.Abstractions;
using XamForms.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Package
{
    public partial class PackageSlotPage : ContentPage
    {
        /// <summary>
        /// Toggles a morning slot. A click whose key is already stored deselects it; any other
        /// click selects it and drops the picks held by the remembered afternoon and evening
        /// buttons. Any exception is caught and discarded, such as startDate having no selected
        /// date or a missing color resource, so the handler just stops where it failed.
        /// </summary>
        private void buttonSelectMorningSlots_Clicked(object sender, EventArgs e)
        {
            try
            {
                string Slots = "";
                // Kept in the field so the afternoon and evening handlers can later reset this
                // button's colors and remove its entry when they select.
                btnMorning = sender as Button;
                SelectedSlotsModel objSelectedSlots = new SelectedSlotsModel();
                // The key has the form "<date> , <button text>$<date> , <AutomationId>", with the
                // date formatted as "ddd, dd MMM yyyy". The Next handler keeps only the part
                // before "$" and parses it as a date and time, so the button text must be a time
                // that Convert.ToDateTime accepts.
                Slots = startDate.SelectedDate.Value.ToString("ddd, dd MMM yyyy") + " , " + btnMorning.Text.ToString() + "$" + startDate.SelectedDate.Value.ToString("ddd, dd MMM yyyy") + " , " + btnMorning.AutomationId.ToString();
                objSelectedSlots.SelectedDate = startDate.SelectedDate.Value;
                objSelectedSlots.SelectedSlot = btnMorning.Text.ToString();
                objSelectedSlots.SelectedDateSlot = Slots;
                // The deselect path is taken when any stored key contains this key as a substring,
                // while the removal below looks only for an exact match.
                if (_userSelectedSlots != null && _userSelectedSlots.Count > 0 && _userSelectedSlots.Where(c => c.SelectedDateSlot.Contains(Slots)).Any())
                {
                    // Restores the unselected look from application resources. TryGetValue leaves
                    // null when a key is missing, and the Color cast then throws into the catch.
                    Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out object SlotButtonBackgroundColor);
                    btnMorning.BackgroundColor = (Color)SlotButtonBackgroundColor;
                    Application.Current.Resources.TryGetValue("SlotButtonTextColor", out object SlotButtonTextColor);
                    btnMorning.TextColor = (Color)SlotButtonTextColor;
                    Application.Current.Resources.TryGetValue("DefaultOutlineColor", out object DefaultOutlineColor);
                    btnMorning.BorderWidth = 1;
                    btnMorning.BorderColor = (Color)DefaultOutlineColor;
                    // Only the first entry whose key equals Slots exactly is removed.
                    SelectedSlotsModel removeitem = _userSelectedSlots.Where(i => i.SelectedDateSlot == Slots).FirstOrDefault();
                    _userSelectedSlots.Remove(removeitem);
                  
                    // objSlots is kept in step with _userSelectedSlots, since objSlots is the
                    // collection the Next handler reads.
                    objSlots.Remove(Slots);
                }
                
                else
                {
                    // The list can still be null on the first selection, so it is created here
                    // before Add.
                    if (_userSelectedSlots == null)
                    {
                        _userSelectedSlots = new List<SelectedSlotsModel>();
                    }

                    Application.Current.Resources.TryGetValue("SelectedSlotButtonBackgroundColor", out object SelectedSlotButtonBackgroundColor);
                    btnMorning.BackgroundColor = (Color)SelectedSlotButtonBackgroundColor;
                    Application.Current.Resources.TryGetValue("SelectedSlotButtonTextColor", out object SelectedSlotButtonTextColor);
                    btnMorning.TextColor = (Color)SelectedSlotButtonTextColor;
                    Application.Current.Resources.TryGetValue("DefaultOutlineColor", out object DefaultOutlineColor);
                    btnMorning.BorderWidth = 1;
                    btnMorning.BorderColor = (Color)DefaultOutlineColor;
                    // The new pick goes into both collections before the other groups are cleared,
                    // so a later Next tap sees it.
                    _userSelectedSlots.Add(objSelectedSlots);

                    objSlots.Add(objSelectedSlots.SelectedDateSlot.ToString());
                    // Clears the afternoon and evening picks. The bound is re-read each pass and
                    // each pass removes at most one entry per other button, so several entries
                    // with the same text (the same time on several dates) go one per pass.
                    // Example: the new morning entry plus two afternoon entries with text "02:00
                    // PM" give Count 3. Pass 0 removes one (Count 2), pass 1 removes the other
                    // (Count 1), and i = 2 ends the loop.
                    for (var i = 0; i < _userSelectedSlots.Count; i++)
                    {
                        Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out object SlotButtonBackgroundColor);
                        Application.Current.Resources.TryGetValue("SlotButtonTextColor", out object SlotButtonTextColor);
                        // Reuses the DefaultOutlineColor local declared above rather than
                        // declaring a new one.
                        Application.Current.Resources.TryGetValue("DefaultOutlineColor", out DefaultOutlineColor);


                        // Skipped when no afternoon button has been clicked yet or its text is
                        // empty.
                        if (btnAfternoon != null && btnAfternoon.Text != "")
                        {
                            btnAfternoon.BackgroundColor = (Color)SlotButtonBackgroundColor;
                            btnAfternoon.TextColor = (Color)SlotButtonTextColor;
                            btnAfternoon.BorderWidth = 1;
                            btnAfternoon.BorderColor = (Color)DefaultOutlineColor;
                            // Matches by button text only, not by date, so an entry with this time
                            // is removed whatever date it was picked on.
                            SelectedSlotsModel removeOtheritem = _userSelectedSlots.Where(i => i.SelectedSlot == btnAfternoon.Text).FirstOrDefault();
                            _userSelectedSlots.Remove(removeOtheritem);
                          
                            // The key string is removed only when a model was found, because the
                            // key is read from that model.
                            if (removeOtheritem != null)
                                objSlots.Remove(removeOtheritem.SelectedDateSlot.ToString());
                        }

                        if (btnEvening != null && btnEvening.Text != "")
                        {
                            btnEvening.BackgroundColor = (Color)SlotButtonBackgroundColor;
                            btnEvening.TextColor = (Color)SlotButtonTextColor;
                            btnEvening.BorderWidth = 1;
                            btnEvening.BorderColor = (Color)DefaultOutlineColor;
                            SelectedSlotsModel removeOtheritem = _userSelectedSlots.Where(i => i.SelectedSlot == btnEvening.Text).FirstOrDefault();
                            _userSelectedSlots.Remove(removeOtheritem);
                        
                            if (removeOtheritem != null)
                                objSlots.Remove(removeOtheritem.SelectedDateSlot.ToString());
                        }
                    }
                }
            }
            catch (Exception exe)
            {
                var msg = exe.Message;
            }
        }

        /// <summary>
        /// The same toggle as the morning handler, for the afternoon group. Selecting here resets
        /// the remembered morning and evening buttons and drops their picks.
        /// </summary>
        private void buttonSelectAfternoonSlots_Clicked(object sender, EventArgs e)
        {
            try
            {
                string Slots = "";
                // Stored so the morning and evening handlers can restore this button's look and
                // remove its entry later.
                btnAfternoon = sender as Button;
                SelectedSlotsModel objSelectedSlots = new SelectedSlotsModel();
                // Uses the same key format as the morning handler, so the Next handler parses
                // picks from any group alike.
                Slots = startDate.SelectedDate.Value.ToString("ddd, dd MMM yyyy") + " , " + btnAfternoon.Text.ToString() + "$" + startDate.SelectedDate.Value.ToString("ddd, dd MMM yyyy") + " , " + btnAfternoon.AutomationId.ToString();
                objSelectedSlots.SelectedDate = startDate.SelectedDate.Value;
                objSelectedSlots.SelectedSlot = btnAfternoon.Text.ToString();
                objSelectedSlots.SelectedDateSlot = Slots;
                // A substring match decides the deselect, while the removal below needs an exact
                // key match.
                if (_userSelectedSlots != null && _userSelectedSlots.Count > 0 && _userSelectedSlots.Where(c => c.SelectedDateSlot.Contains(Slots)).Any())
                {
                    Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out object SlotButtonBackgroundColor);
                    btnAfternoon.BackgroundColor = (Color)SlotButtonBackgroundColor;
                    Application.Current.Resources.TryGetValue("SlotButtonTextColor", out object SlotButtonTextColor);
                    btnAfternoon.TextColor = (Color)SlotButtonTextColor;
                    Application.Current.Resources.TryGetValue("DefaultOutlineColor", out object DefaultOutlineColor);
                    btnAfternoon.BorderWidth = 1;
                    btnAfternoon.BorderColor = (Color)DefaultOutlineColor;
                    SelectedSlotsModel removeitem = _userSelectedSlots.Where(i => i.SelectedDateSlot == Slots).FirstOrDefault();
                    _userSelectedSlots.Remove(removeitem);
                   
                    objSlots.Remove(Slots);
                }
                
                else
                {
                    // Creates the list on the first selection so Add below has a target.
                    if (_userSelectedSlots == null)
                    {
                        _userSelectedSlots = new List<SelectedSlotsModel>();
                    }

                    Application.Current.Resources.TryGetValue("SelectedSlotButtonBackgroundColor", out object SelectedSlotButtonBackgroundColor);
                    btnAfternoon.BackgroundColor = (Color)SelectedSlotButtonBackgroundColor;
                    Application.Current.Resources.TryGetValue("SelectedSlotButtonTextColor", out object SelectedSlotButtonTextColor);
                    btnAfternoon.TextColor = (Color)SelectedSlotButtonTextColor;
                    Application.Current.Resources.TryGetValue("DefaultOutlineColor", out object DefaultOutlineColor);
                    btnAfternoon.BorderWidth = 1;
                    btnAfternoon.BorderColor = (Color)DefaultOutlineColor;
                    _userSelectedSlots.Add(objSelectedSlots);
                    
                    objSlots.Add(objSelectedSlots.SelectedDateSlot.ToString());
                    // The same clearing loop as in the morning handler, applied here to the
                    // morning and evening buttons, one matching entry per button per pass.
                    for (var i = 0; i < _userSelectedSlots.Count; i++)
                    {
                        Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out object SlotButtonBackgroundColor);
                        Application.Current.Resources.TryGetValue("SlotButtonTextColor", out object SlotButtonTextColor);
                        Application.Current.Resources.TryGetValue("DefaultOutlineColor", out DefaultOutlineColor);


                        if (btnMorning != null && btnMorning.Text != "")
                        {
                            btnMorning.BackgroundColor = (Color)SlotButtonBackgroundColor;
                            btnMorning.TextColor = (Color)SlotButtonTextColor;
                            btnMorning.BorderWidth = 1;
                            btnMorning.BorderColor = (Color)DefaultOutlineColor;
                            // Matched by text alone, so the removal spans every date.
                            SelectedSlotsModel removeOtheritem = _userSelectedSlots.Where(i => i.SelectedSlot == btnMorning.Text).FirstOrDefault();
                            _userSelectedSlots.Remove(removeOtheritem);
                      
                            if (removeOtheritem != null)
                                objSlots.Remove(removeOtheritem.SelectedDateSlot.ToString());
                        }

                        if (btnEvening != null && btnEvening.Text != "")
                        {
                            btnEvening.BackgroundColor = (Color)SlotButtonBackgroundColor;
                            btnEvening.TextColor = (Color)SlotButtonTextColor;
                            btnEvening.BorderWidth = 1;
                            btnEvening.BorderColor = (Color)DefaultOutlineColor;
                            SelectedSlotsModel removeOtheritem = _userSelectedSlots.Where(i => i.SelectedSlot == btnEvening.Text).FirstOrDefault();
                            _userSelectedSlots.Remove(removeOtheritem);
                       
                            if (removeOtheritem != null)
                                objSlots.Remove(removeOtheritem.SelectedDateSlot.ToString());
                        }
                    }
                }
            }
            catch (Exception exe)
            {
                var msg = exe.Message;
            }
        }

        /// <summary>
        /// The evening counterpart of the other two toggles. Selecting here resets the remembered
        /// morning and afternoon buttons and drops their picks.
        /// </summary>
        private void buttonSelectEveningSlots_Clicked(object sender, EventArgs e)
        {
            try
            {
                string Slots = "";
                // Kept so the morning and afternoon handlers can restore its look later.
                btnEvening = sender as Button;
                SelectedSlotsModel objSelectedSlots = new SelectedSlotsModel();
                Slots = startDate.SelectedDate.Value.ToString("ddd, dd MMM yyyy") + " , " + btnEvening.Text.ToString() + "$" + startDate.SelectedDate.Value.ToString("ddd, dd MMM yyyy") + " , " + btnEvening.AutomationId.ToString();
                objSelectedSlots.SelectedDate = startDate.SelectedDate.Value;
                objSelectedSlots.SelectedSlot = btnEvening.Text.ToString();
                objSelectedSlots.SelectedDateSlot = Slots;
                // Deselects when any stored key contains this key.
                if (_userSelectedSlots != null && _userSelectedSlots.Count > 0 && _userSelectedSlots.Where(c => c.SelectedDateSlot.Contains(Slots)).Any())
                {
                    Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out object SlotButtonBackgroundColor);
                    btnEvening.BackgroundColor = (Color)SlotButtonBackgroundColor;
                    Application.Current.Resources.TryGetValue("SlotButtonTextColor", out object SlotButtonTextColor);
                    btnEvening.TextColor = (Color)SlotButtonTextColor;
                    Application.Current.Resources.TryGetValue("DefaultOutlineColor", out object DefaultOutlineColor);
                    btnEvening.BorderWidth = 1;
                    btnEvening.BorderColor = (Color)DefaultOutlineColor;
                    SelectedSlotsModel removeitem = _userSelectedSlots.Where(i => i.SelectedDateSlot == Slots).FirstOrDefault();
                    _userSelectedSlots.Remove(removeitem);
                   
                    objSlots.Remove(Slots);
                }
                
                else
                {
                    if (_userSelectedSlots == null)
                    {
                        _userSelectedSlots = new List<SelectedSlotsModel>();
                    }

                    Application.Current.Resources.TryGetValue("SelectedSlotButtonBackgroundColor", out object SelectedSlotButtonBackgroundColor);
                    btnEvening.BackgroundColor = (Color)SelectedSlotButtonBackgroundColor;
                    Application.Current.Resources.TryGetValue("SelectedSlotButtonTextColor", out object SelectedSlotButtonTextColor);
                    btnEvening.TextColor = (Color)SelectedSlotButtonTextColor;
                    Application.Current.Resources.TryGetValue("DefaultOutlineColor", out object DefaultOutlineColor);
                    btnEvening.BorderWidth = 1;
                    btnEvening.BorderColor = (Color)DefaultOutlineColor;
                    // Stored in both collections before the other groups are cleared.
                    _userSelectedSlots.Add(objSelectedSlots);
                   
                    objSlots.Add(objSelectedSlots.SelectedDateSlot.ToString());

                    // Clears the morning and afternoon picks, removing at most one entry per
                    // button in each pass while i stays below the current count.
                    for (var i = 0; i < _userSelectedSlots.Count; i++)
                    {
                        Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out object SlotButtonBackgroundColor);
                        Application.Current.Resources.TryGetValue("SlotButtonTextColor", out object SlotButtonTextColor);
                        Application.Current.Resources.TryGetValue("DefaultOutlineColor", out DefaultOutlineColor);


                        if (btnMorning != null && btnMorning.Text != "")
                        {
                            btnMorning.BackgroundColor = (Color)SlotButtonBackgroundColor;
                            btnMorning.TextColor = (Color)SlotButtonTextColor;
                            btnMorning.BorderWidth = 1;
                            btnMorning.BorderColor = (Color)DefaultOutlineColor;
                            SelectedSlotsModel removeOtheritem = _userSelectedSlots.Where(i => i.SelectedSlot == btnMorning.Text).FirstOrDefault();
                            _userSelectedSlots.Remove(removeOtheritem);
                          
                            if (removeOtheritem != null)
                                objSlots.Remove(removeOtheritem.SelectedDateSlot.ToString());
                        }

                        if (btnAfternoon != null && btnAfternoon.Text != "")
                        {
                            btnAfternoon.BackgroundColor = (Color)SlotButtonBackgroundColor;
                            btnAfternoon.TextColor = (Color)SlotButtonTextColor;
                            btnAfternoon.BorderWidth = 1;
                            btnAfternoon.BorderColor = (Color)DefaultOutlineColor;
                            SelectedSlotsModel removeOtheritem = _userSelectedSlots.Where(i => i.SelectedSlot == btnAfternoon.Text).FirstOrDefault();
                            _userSelectedSlots.Remove(removeOtheritem);
                            
                            if (removeOtheritem != null)
                                objSlots.Remove(removeOtheritem.SelectedDateSlot.ToString());
                        }
                    }
                }
            }
            catch (Exception exe)
            {
                var msg = exe.Message;
            }
        }

        /// <summary>
        /// Turns the chosen slots into the slotTime text and opens PackageQuantityPage, or warns
        /// when nothing is selected. A null objSlots and an empty one lead to the same alert.
        /// </summary>
        private async void TapGestureRecognizernext_TappedNext(object sender, EventArgs e)
        {
            // Returns at once while an earlier tap is still awaiting, so a quick second tap cannot
            // push the quantity page twice.
            if (_userTapped)
            {
                return;
            }

            try
            {
                _userTapped = true;
               
                if (objSlots != null)
                {
                    if (objSlots.Count > 0)
                    {
                        // Rebuilt from empty on each tap, so a repeated tap does not append to the
                        // previous text.
                        slotTime = "";
                        // Duplicate keys in objSlots are dropped before formatting, so a key added
                        // twice appears once.
                        distinct = objSlots.Distinct().ToList();
                        for (var i = 0; i < distinct.Count; i++)
                        {
                            // Keeps the part before the first "$", that is "<date> , <time>", and
                            // Convert.ToDateTime parses it with the current culture. Text that
                            // does not parse throws, and the catch resets the guard without
                            // navigating.
                            var selectedslot = distinct[i].ToString().Split("$").ToList()[0].ToString();
                            var slotDateTime = Convert.ToDateTime(selectedslot);
                            // Each line is formatted as "ddd, dd MMM yyyy hh:mm tt" followed by
                            // two spaces and timeZoneName in parentheses, and lines after the
                            // first are joined with "\n". Example: a key "<date> , 02:30 PM$..."
                            // becomes "<date> 02:30 PM  (<zone>)".
                            slotTime = string.IsNullOrEmpty(slotTime)
                                ? slotDateTime.ToString("ddd, dd MMM yyyy hh:mm tt")+"  ("+ timeZoneName.ToString()+")"
                                : slotTime + "\n" + slotDateTime.ToString("ddd, dd MMM yyyy hh:mm tt")+"  (" + timeZoneName.ToString()+")";
                        }

                        // Navigation happens only after every key has been formatted, and the
                        // quantity page receives _packageItemModel.
                        await Navigation.PushAsync(new PackageQuantityPage(_packageItemModel));
                    }
                    else
                    {
                        await DisplayAlert("Warning", "Select Slot..", "OK");
                    }
                }
                else
                {
                    await DisplayAlert("Warning", "Select Slot..", "OK");
                }

                // Reset on the normal path. If an exception is thrown above, the catch below
                // resets _userTapped so later taps still work.
                _userTapped = false;
            }
            catch (Exception exe)
            {
                var msg = exe.Message;
                _userTapped = false;
            }
        }

        /// <summary>
        /// Runs when the calendar moves back a month. The three slot layouts are emptied first so
        /// no slot buttons from before the move remain on screen.
        /// </summary>
        private void startDate_LeftArrowClicked(object sender, DateTimeEventArgs e)
        {
            var calendarButton = (CalendarButton)sender;
            morningslotlayout.Children.Clear();
            afternoonslotlayout.Children.Clear();
            eveningslotlayout.Children.Clear();
            // Comparing the shown month and year with today decides whether to reset to today or
            // only load the other month.
            if (DateTime.Now.Date.Month == e.DateTime.Month && DateTime.Now.Date.Year == e.DateTime.Year)
            {
                // MinDate and SelectedDate are set to today so the slot data reloaded below is for
                // today.
                startDate.MinDate = DateTime.Now.Date;
                startDate.SelectedDate = DateTime.Now.Date;
                var startdate = startDate.SelectedDate.Value;
                // The range runs one month from today less a day, for example from the 10th to the
                // 9th of the next month.
                var endDate = startdate.AddMonths(1).AddDays(-1);
                GetUnavailableDates(timeZoneId, dst, gmtTime, startdate, endDate);
                // GetUnavailableDates is async void and is not awaited, so slot loading starts
                // while the unavailable-date request is still pending.
                GetDataHandler(timeZoneId, dst, gmtTime);
            }
            else
            {
                var loading_month = e.DateTime.Month;
                var loading_year = e.DateTime.Year;
                // The first day of the shown month. Adding a month and subtracting a day gives its
                // last day, for example day 30 for a 30-day month.
                var firstDayOfMonth = new DateTime(loading_year, loading_month, 1);
                var endDate = firstDayOfMonth.AddMonths(1).AddDays(-1);
                // No slot data is loaded in this branch; only the calendar's unavailable dates for
                // that month are fetched.
                GetUnavailableDates(timeZoneId, dst, gmtTime, firstDayOfMonth, endDate);
            }
        }

        /// <summary>
        /// The same steps as the left-arrow handler, run when the calendar moves forward a month.
        /// </summary>
        private void startDate_RightArrowClicked(object sender, DateTimeEventArgs e)
        {
            var calendarButton = (CalendarButton)sender;
            morningslotlayout.Children.Clear();
            afternoonslotlayout.Children.Clear();
            eveningslotlayout.Children.Clear();
            // For the current month, resets to today and reloads slots; for any other month, only
            // fetches its unavailable dates.
            if (DateTime.Now.Date.Month == e.DateTime.Month && DateTime.Now.Date.Year == e.DateTime.Year)
            {
                startDate.MinDate = DateTime.Now.Date;
                startDate.SelectedDate = DateTime.Now.Date;
                var startdate = startDate.SelectedDate.Value;
                var endDate = startdate.AddMonths(1).AddDays(-1);
                GetUnavailableDates(timeZoneId, dst, gmtTime, startdate, endDate);
                GetDataHandler(timeZoneId, dst, gmtTime);
            }
            else
            {
                var loading_month = e.DateTime.Month;
                var loading_year = e.DateTime.Year;
                var firstDayOfMonth = new DateTime(loading_year, loading_month, 1);
                // The end of the range is the last day of the shown month.
                var endDate = firstDayOfMonth.AddMonths(1).AddDays(-1);
                GetUnavailableDates(timeZoneId, dst, gmtTime, firstDayOfMonth, endDate);
            }
        }

        /// <summary>
        /// Fetches the resource's unavailable dates in the given range and passes them to the
        /// calendar, showing the loader meanwhile. Because it is async void, callers cannot await
        /// it or catch its exceptions.
        /// </summary>
        private async void GetUnavailableDates(string timeZoneId, string dayLightSaving, string gmtTime, DateTime startDate, DateTime endDate)
        {
            AppointmentSlotListLoader.IsRunning = true;
            AppointmentSlotListLoader.IsVisible = true;
            // The query uses customerId from Application.Current.Properties, the service, location
            // and resource ids, both dates as yyyy-MM-dd, the time zone id, gmtTime as
            // customerTimezone and the DST flag, and asks for resultType=getSlots.
            apiSearchString = "&customerId=" + Application.Current.Properties["customerId"].ToString() + "&serviceId=" + _serviceId + "&locationId=" + _locationId.ToString() + "&resourceId=" + _resourceId + "&startDate=" + startDate.ToString("yyyy-MM-dd") + "&endDate=" + endDate.ToString("yyyy-MM-dd") + "&timezoneId=" + timeZoneId + "&customerTimezone=" + gmtTime + "&dst=" + dayLightSaving + "&resultType=getSlots";
            // CustomerName and apiKey are also read from Application.Current.Properties and passed
            // with the query.
            var unavailableList = await _appointmentBusiness.GetResourceUnavailableList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(),apiSearchString);
            // With an empty result AddSpecialDateWithList is not called, so nothing is added to
            // the calendar.
            if (unavailableList.Count() > 0)
            {
                AddSpecialDateWithList(unavailableList.ToList());
            }

            // The loader is hidden only after the request has returned.
            AppointmentSlotListLoader.IsRunning = false;
            AppointmentSlotListLoader.IsVisible = false;
        }
    }
}
