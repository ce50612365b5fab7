using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A provider (staff member or resource) who performs a service at a location.
    /// </summary>
    public class AppointmentProviderItemModel
    {
        /// <summary>
        /// Sent as the resourceId of the slot requests and the cart line's ResourceId.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// "Any available provider", "Male" and "Female" stand for a provider the business
        /// assigns.
        /// </summary>
        public string ServiceProviderName { get; set; }

        /// <summary>
        /// The search bar's placeholder; blank gives "Select/Search Provider".
        /// </summary>
        public string DisplayName { get; set; }

        public string Description { get; set; }
        public string Image { get; set; }
        public bool _isVisible { get; set; }
        public bool IsSelected { get; set; }
        public Color CellSelectedItemOutlineColor { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
    }
}
