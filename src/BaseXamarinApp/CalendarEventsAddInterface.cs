namespace BaseXamarinApp
{
    /// <summary>
    /// The phone's calendar, asked for through DependencyService.
    /// </summary>
    public interface CalendarEventsAddInterface
    {
        /// <summary>
        /// Adds a calendar event for a booked slot. The slot is the cart's "MMM dd yyyy hh:mm tt"
        /// text and the duration is the service's length in minutes, as text.
        /// </summary>
        void calendarEventsAdd(int eventId, string title, string slot, string duration);

        void deleteCalendarEvent(string eventId);
    }
}
