namespace BaseXamarinApp.Model
{
    /// <summary>
    /// Shipping charges for the products in the customer's cart.
    /// </summary>
    public class ShippingPriceModel
    {
        public double ShippingPrice { get; set; }
        public double ShippingTax { get; set; }
        public double ExpediteFee { get; set; }
    }
}
