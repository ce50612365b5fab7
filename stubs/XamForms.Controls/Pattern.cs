// Stand-in for the XamForms.Controls.Calendar package, which NuGet does not serve here: one part
// of a date cell's background, with a text such as "NA". Nothing is drawn here.
using Xamarin.Forms;

namespace XamForms.Controls
{
    public class Pattern
    {
        public float WidthPercent { get; set; }

        public float HeightPercent { get; set; }

        public string Text { get; set; }

        public Color TextColor { get; set; }

        public int TextSize { get; set; }

        public TextAlign TextAlign { get; set; }
    }
}
