namespace BaseXamarinApp
{
    /// <summary>
    /// Values of a product's ShippingOption, as the portal sends them. These three are the options
    /// that send the product to the customer; the pages only test for membership in 1 to 3.
    /// </summary>
    public enum AdminShippingOptions
    {
        DeliveryByOwner = 1,
        Shippo = 2,
        ServicesV2API = 3
    }
}
