// Stand-in for the XamForms.Controls.Calendar package, which NuGet does not serve here: a button
// of the calendar (a date or a month arrow), the sender of the calendar's events.
using Xamarin.Forms;

namespace XamForms.Controls
{
    public class CalendarButton : Button
    {
    }
}
