using System.Collections.Generic;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One option (size, color, sample) of a product add-on. The portal sends the option and its
    /// stock; the add-on page fills the Addon... members and Quantity when the customer picks it.
    /// </summary>
    public class AppointmentProductOptionsItemModel
    {
        public string Size { get; set; }
        public string Color { get; set; }
        public string Sample { get; set; }
        public string Custom { get; set; }

        /// <summary>
        /// The cart takes it as InventoryId, so it holds a number.
        /// </summary>
        public string InventoryId { get; set; }

        public string BarCode { get; set; }

        /// <summary>
        /// Added to AddonPrice for the cart line.
        /// </summary>
        public double Surcharge { get; set; }

        /// <summary>
        /// The quantities the customer can pick, one per entry.
        /// </summary>
        public List<AppointmentProductStockModel> stockList { get; set; }

        public int pickerSelectedIndex { get; set; }

        /// <summary>
        /// The product's id; the cart takes it as ItemId.
        /// </summary>
        public string AddonId { get; set; }

        public string AddonName { get; set; }
        public double AddonPrice { get; set; }
        public string Image { get; set; }

        /// <summary>
        /// The chosen quantity, a number as text.
        /// </summary>
        public string Quantity { get; set; }

        /// <summary>
        /// 1, 2 and 3 are ways of shipping: the cart line is then marked as shipped and takes the
        /// customer's default shipping address.
        /// </summary>
        public int ShippingOption { get; set; }
    }
}
