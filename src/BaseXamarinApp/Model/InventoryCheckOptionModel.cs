namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A chosen product option, sent with a stock request and saved with the cart line.
    /// </summary>
    public class InventoryCheckOptionModel
    {
        /// <summary>
        /// The option set it belongs to: "1" size, "2" color, "3" custom, or a further set's
        /// flag.
        /// </summary>
        public string OptionFlag { get; set; }

        public string OptionName { get; set; }
        public int OptionId { get; set; }

        /// <summary>
        /// Amount added to the product's price for this choice.
        /// </summary>
        public double OptionSurcharge { get; set; }
    }
}
