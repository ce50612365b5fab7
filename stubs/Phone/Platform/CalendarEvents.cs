// The phone's calendar: its events are lines of calendar.txt in the data folder
// (id, title, slot, duration, separated by tabs).
using System.IO;
using System.Linq;
using BaseXamarinApp;

namespace Phone
{
    class CalendarEvents : CalendarEventsAddInterface
    {
        readonly string _file;

        public CalendarEvents(string dataFolder)
        {
            _file = Path.Combine(dataFolder, "calendar.txt");
        }

        string[] Events() => File.Exists(_file) ? File.ReadAllLines(_file) : new string[0];

        /// <summary>
        /// An event id of 0 asks the calendar for a new one.
        /// </summary>
        public void calendarEventsAdd(int eventId, string title, string slot, string duration)
        {
            var events = Events();
            if (eventId == 0)
                eventId = events.Select(e => int.Parse(e.Split('\t')[0])).DefaultIfEmpty(0).Max() + 1;
            File.AppendAllLines(_file, new[] { string.Join("\t", eventId, title, slot, duration) });
        }

        public void deleteCalendarEvent(string eventId)
        {
            File.WriteAllLines(_file, Events().Where(e => e.Split('\t')[0] != eventId));
        }
    }
}
