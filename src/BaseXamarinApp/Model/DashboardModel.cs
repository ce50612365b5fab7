using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One dashboard tile, built by the dashboard page from the configuration; not sent by the
    /// portal.
    /// </summary>
    public class DashboardModel
    {
        public string Title { get; set; }

        /// <summary>
        /// The tile's key, e.g. "outstandingbalance" or "barcode"; the tap handlers switch on it.
        /// </summary>
        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// A glyph of the icon font, not an image path.
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// The icon font family as looked up in the app resources (null when the key is absent).
        /// </summary>
        public object IconFamily { get; set; }

        public double IconSize { get; set; }

        /// <summary>
        /// Null leaves the description label's own font size.
        /// </summary>
        public double? DescTextFontSize { get; set; }

        public string Tag { get; set; }

        /// <summary>
        /// 1-based place of the tile. The new dashboard lays the tiles out by Sequence in rows of
        /// two, then one wide, then two, and so on, so the sequences are expected to run 1..n.
        /// </summary>
        public int Sequence { get; set; }

        public bool Visible { get; set; }
        public bool IsSocialMedia { get; set; }

        /// <summary>
        /// Shows the tag on the new dashboard; only a wide tile has a tag row.
        /// </summary>
        public bool IsTagVisible { get; set; }

        public bool IsDescription => !string.IsNullOrEmpty(Description);

        public bool IsTag => !string.IsNullOrEmpty(Tag);

        /// <summary>
        /// Left half of a two-tile row: places 1, 4, 7, ...
        /// </summary>
        public bool IsLeftBox => Sequence % 3 == 1;

        /// <summary>
        /// Right half of a two-tile row: places 2, 5, 8, ...
        /// </summary>
        public bool IsRightBox => Sequence % 3 == 2;

        /// <summary>
        /// A wide tile alone in its row: places 3, 6, 9, ...
        /// </summary>
        public bool IsMiddleBox => Sequence % 3 == 0;

        public bool IsFirstLine { get; set; }
        public bool IsSecondLine { get; set; }

        /// <summary>
        /// Null leaves the tile's own opacity.
        /// </summary>
        public double? DashboardCellOpacity { get; set; }

        public Color DashboardCellBakgroundColor { get; set; }
        public Color DashboardCellTextColor { get; set; }
    }
}
