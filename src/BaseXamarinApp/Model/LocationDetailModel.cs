using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One location of the business: in the location list the customer picks a preferred one
    /// from, and on the contact and hours page with its contact details and hours.
    /// </summary>
    public class LocationDetailModel
    {
        /// <summary>
        /// Stored as the "SelectedLocationId" app property once chosen; "0" means none.
        /// </summary>
        public string LocationId { get; set; }

        public string LocationName { get; set; }
        public string Address { get; set; }
        public string StateName { get; set; }
        public string StateCode { get; set; }
        public string WorkPhone { get; set; }
        public string Extension { get; set; }
        public string WorkingEmail { get; set; }

        /// <summary>
        /// The opening hours as one text, shown as sent.
        /// </summary>
        public string WorkingHours { get; set; }

        /// <summary>
        /// Shows the SELECT button on the location's row.
        /// </summary>
        public bool IsBookEnabled { get; set; }

        public bool IsSelected { get; set; }
        public Color CellItemBorderColor { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
        public Color ItemSelectedBakgroundColor { get; set; }
        public Thickness ItemSelectedPadding { get; set; }
    }
}
