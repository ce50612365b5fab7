using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A module the business offers in the app.
    /// </summary>
    public class FeatureListItemModel
    {
        /// <summary>
        /// "appointment", "class", "product", "package", "membership" or "giftcard" (any case).
        /// </summary>
        public string Type { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The business's name for one item of the module, e.g. "massage session".
        /// </summary>
        public string SingularName { get; set; }

        /// <summary>
        /// Image address shown on the module's tile.
        /// </summary>
        public string SourceImage { get; set; }

        public Color ModuleCellBakgroundColor { get; set; }
        public Color ModuleCellTextColor { get; set; }
    }
}
