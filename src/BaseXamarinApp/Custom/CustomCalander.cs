using System;
using XamForms.Controls;

namespace BaseXamarinApp.Custom
{
    /// <summary>
    /// The slot page's calendar. The page keeps the day it works with in Selecteddatetime, apart
    /// from the calendar's own SelectedDate.
    /// </summary>
    public class CustomCalander : Calendar
    {
        public DateTime? Selecteddatetime { get; set; }
    }
}
