using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// An add-on offered with a service: another service or a product.
    /// </summary>
    public class AppointmentAddOnItemModel
    {
        /// <summary>
        /// The add-on's own id; the cart takes it as addonId and InventoryId.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// "service" or "product".
        /// </summary>
        public string AddonType { get; set; }

        /// <summary>
        /// Id of the service or product that is added; the cart takes it as ItemId.
        /// </summary>
        public string AddonItemId { get; set; }

        public string AddonName { get; set; }
        public double AddonPrice { get; set; }
        public string Image { get; set; }

        /// <summary>
        /// Length in minutes.
        /// </summary>
        public double Duration { get; set; }

        public bool DurationVisible { get; set; }
        public bool IsSelected { get; set; }

        /// <summary>
        /// The quantity text chosen in the options popup of a product add-on, e.g. "Quantity: 2".
        /// </summary>
        public string Quantity { get; set; }

        public bool IsQuantityVisible => IsSelected && !string.IsNullOrEmpty(Quantity);
        public bool IsCheckIconVisible => IsSelected;
        public bool IsAddIconVisible => !IsSelected;
        public Color CellSelectedItemOutlineColor { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
    }
}
