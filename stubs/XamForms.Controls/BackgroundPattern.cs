// Stand-in for the XamForms.Controls.Calendar package, which NuGet does not serve here: the
// background of a date cell, made of patterns laid out in columns.
using System.Collections.Generic;

namespace XamForms.Controls
{
    public class BackgroundPattern
    {
        public BackgroundPattern(int columns)
        {
            Columns = columns;
        }

        public int Columns { get; }

        public List<Pattern> Pattern { get; set; }
    }
}
