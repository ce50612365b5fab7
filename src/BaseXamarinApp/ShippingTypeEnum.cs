namespace BaseXamarinApp
{
    /// <summary>
    /// Values of an add-on product's ShippingOption, as the portal sends them. These three mark
    /// the product as one that needs shipping; the pages only test for membership in 1 to 3.
    /// </summary>
    public enum ShippingTypeEnum
    {
        HOME_DELIVERY = 1,
        SHIP_TO_ADDRESS = 2,
        POINT_OF_PICKUP = 3
    }
}
