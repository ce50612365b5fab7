namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The options chosen for a product on its cart line: the names (for a color, its
    /// description when it has one) of the chosen size, color and custom option.
    /// </summary>
    public class ProductProperties
    {
        public string Size { get; set; }
        public string Color { get; set; }
        public string Custom { get; set; }
    }
}
