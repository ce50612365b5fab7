using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One entry of the customer's loyalty points history.
    /// </summary>
    public class LoyaltyPointsModel
    {
        /// <summary>
        /// Running total after this entry; the page shows the last entry's value as the balance.
        /// </summary>
        public int LoyaltyPoints { get; set; }

        public string Date { get; set; }

        /// <summary>
        /// The invoice number or appointment the points came from.
        /// </summary>
        public string InvoiceNumber { get; set; }

        public int Points { get; set; }
        public string Status { get; set; }
        public Color CellItemBorderColor { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
    }
}
