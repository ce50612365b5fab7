namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One choice of a product option set, e.g. a size or a color.
    /// </summary>
    public class OptionModel
    {
        public int OptionId { get; set; }

        /// <summary>
        /// The choice's name; for a color it is the color as a hex text, e.g. "#FF0000".
        /// </summary>
        public string OptionName { get; set; }

        /// <summary>
        /// A color's readable name, shown instead of OptionName when present.
        /// </summary>
        public string OptionDescription { get; set; }

        /// <summary>
        /// Amount added to the product's price when this choice is taken.
        /// </summary>
        public double OptionSurcharge { get; set; }
    }
}
