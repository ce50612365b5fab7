using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One row of the new dashboard: a pair of tiles (left and right), or one wide tile. The
    /// left or wide tile is in the plain members, the right tile in the Item2 members; the
    /// IsLeftBox, IsRightBox and IsMiddleBox flags pick which boxes show.
    /// </summary>
    public class DashboardLeftRightItemModel
    {
        public string Title { get; set; }

        /// <summary>
        /// The left or wide tile's key, e.g. "barcode"; the tap handlers switch on it.
        /// </summary>
        public string Name { get; set; }

        public string Description { get; set; }
        public string Icon { get; set; }
        public object IconFamily { get; set; }
        public double IconSize { get; set; }

        /// <summary>
        /// Null leaves the description label's own font size.
        /// </summary>
        public double? DescTextFontSize { get; set; }

        public int Sequence { get; set; }
        public bool Visible { get; set; }
        public bool IsSocialMedia { get; set; }
        public string Tag { get; set; }
        public bool IsDescription { get; set; }
        public bool IsTag { get; set; }
        public bool IsLeftBox { get; set; }
        public bool IsMiddleBox { get; set; }
        public bool IsRightBox { get; set; }
        public bool IsFirstLine { get; set; }
        public bool IsSecondLine { get; set; }

        public string Item2Title { get; set; }

        /// <summary>
        /// The right tile's key; set only on two-tile rows.
        /// </summary>
        public string Item2Name { get; set; }

        public string Item2Description { get; set; }
        public string Item2Icon { get; set; }
        public object Item2IconFamily { get; set; }
        public double Item2IconSize { get; set; }

        /// <summary>
        /// Null leaves the description label's own font size.
        /// </summary>
        public double? Item2DescTextFontSize { get; set; }

        public int Item2Sequence { get; set; }
        public bool Item2Visible { get; set; }
        public bool Item2IsSocialMedia { get; set; }

        /// <summary>
        /// A flag, not a text: the page copies the right tile's IsTagVisible into it.
        /// </summary>
        public bool Item2Tag { get; set; }

        public bool Item2IsDescription { get; set; }
        public bool Item2IsTag { get; set; }
        public bool Item2IsFirstLine { get; set; }
        public bool Item2IsSecondLine { get; set; }

        /// <summary>
        /// Null leaves the tiles' own opacity.
        /// </summary>
        public double? DashboardCellOpacity { get; set; }

        public Color DashboardCellBakgroundColor { get; set; }
        public Color DashboardCellTextColor { get; set; }
        public Color DashboardDescriptionCellTextColor { get; set; }
        public Color DashboardRightCellTextColor { get; set; }
    }
}
