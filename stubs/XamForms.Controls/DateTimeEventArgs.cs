// Stand-in for the XamForms.Controls.Calendar package, which NuGet does not serve here: the date
// that a calendar event is about (the clicked date, or the first day of the month moved to).
using System;

namespace XamForms.Controls
{
    public class DateTimeEventArgs : EventArgs
    {
        public DateTimeEventArgs(DateTime dateTime)
        {
            DateTime = dateTime;
        }

        public DateTime DateTime { get; }
    }
}
