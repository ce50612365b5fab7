// Stand-in for the XamForms.Controls.Calendar package, which NuGet does not serve here: where a
// pattern's text sits in a date's cell.
using System;

namespace XamForms.Controls
{
    [Flags]
    public enum TextAlign
    {
        Top = 1,
        Right = 2,
        Center = 4
    }
}
