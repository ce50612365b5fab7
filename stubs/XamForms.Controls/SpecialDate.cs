// Stand-in for the XamForms.Controls.Calendar package, which NuGet does not serve here: a date
// that the calendar marks; a date that is not Selectable cannot be clicked.
using System;
using Xamarin.Forms;

namespace XamForms.Controls
{
    public class SpecialDate
    {
        public SpecialDate(DateTime date)
        {
            Date = date;
        }

        public DateTime Date { get; }

        public bool Selectable { get; set; } = true;

        public Color TextColor { get; set; }

        public BackgroundPattern BackgroundPattern { get; set; }
    }
}
