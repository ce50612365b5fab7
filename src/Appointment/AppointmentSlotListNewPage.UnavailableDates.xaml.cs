/*
 * Fetches the unavailable appointment dates for one month and marks them on the calendar, showing
 * a loader while the request runs. GetUnavailableDates forwards to refreshMonth. refreshMonth
 * picks the query's start date, builds a query string from the page's customer, service, location
 * and resource ids plus the timezone values, and passes any non-empty result to
 * AddSpecialDateWithList. A failed request shows an alert instead.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

using Plugin.Media;
using Plugin.Media.Abstractions;
using BaseXamarinApp.Model;
using BaseXamarinApp.Common;
using BaseXamarinApp.Business;
using Unity;
using Unity.Lifetime;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using BaseXamarinApp.Custom;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Appointment
{
    public partial class AppointmentSlotListNewPage : ContentPage
    {
        /// <summary>
        /// Because this is async void, GetUnavailableDates returns before the query finishes and
        /// cannot observe its exceptions, so the catch below is the only place they are handled.
        /// </summary>
        async void refreshMonth(DateTime startDate, DateTime endDate, string timeZoneId, string gmtTime, string dayLightSaving)
        {
            AppointmentSlotListLoader.IsRunning = true;
            AppointmentSlotListLoader.IsVisible = true;
            try
            {
                DateTime monthStart;
                DateTime today = DateTime.Now.Date;
                // In the current month the query starts at today, so earlier days are skipped;
                // e.g. on the 17th it starts on the 17th. For any other month, a startDate of the
                // 20th becomes the 1st of that month.
                if (today.Month == startDate.Month && today.Year == startDate.Year)
                {
                    today = DateTime.Now.Date;
                    monthStart = today.Date;
                }
                else
                {
                    int newMonth = startDate.Month;
                    int newYear = startDate.Year;
                    monthStart = new DateTime(newYear, newMonth, 1);
                }
                // Stored in the page's apiSearchString field; endDate is sent unchanged.
                apiSearchString = "&customerId=" + _customerId
                + "&serviceId=" + _serviceId
                + "&locationId=" + _locationId
                + "&resourceId=" + _resourceId
                + "&startDate=" + monthStart.ToString("yyyy-MM-dd")
                + "&endDate=" + endDate.ToString("yyyy-MM-dd")
                + "&timezoneId=" + timeZoneId
                + "&customerTimezone=" + gmtTime
                + "&dst=" + dayLightSaving;
                // Throws if CustomerName or apiKey is not in Application properties; the catch
                // reports that too.
                var data = await _appointmentBusiness.GetAppointmentUnAvailableSlots(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), apiSearchString);
                // A null or empty result leaves the calendar as it was.
                if (data != null && data.Count > 0)
                {
                    AddSpecialDateWithList(data);
                }
            }
            catch (Exception)
            {
                await DisplayAlert("Error", "Unable to load unavailable slots. Please try again.", "OK");
            }
            // Runs after success or a handled exception, so the loader is always hidden.
            AppointmentSlotListLoader.IsRunning = false;
            AppointmentSlotListLoader.IsVisible = false;
        }

        /// <summary>
        /// Marks the unavailable dates from startDate to endDate on the calendar; refreshMonth does
        /// the query.
        /// </summary>
        private void GetUnavailableDates(string timeZoneId, string dayLightSaving, string gmtTime, DateTime startDate, DateTime endDate)
        {
            // Argument order differs from this method's own: gmtTime comes before dayLightSaving.
            refreshMonth(startDate, endDate, timeZoneId, gmtTime, dayLightSaving);
        }
    }
}
