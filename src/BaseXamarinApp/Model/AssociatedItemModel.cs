namespace BaseXamarinApp.Model
{
    /// <summary>
    /// An item that a package or a membership includes, as its page lists it. A package's items
    /// go into the cart line as PackageItemList.
    /// </summary>
    public class AssociatedItemModel
    {
        /// <summary>
        /// The included item's id; for a package booked with a slot, the service whose slots are
        /// asked for.
        /// </summary>
        public string ItemId { get; set; }

        public string Name { get; set; }
        public string ItemType { get; set; }
        public int Quantity { get; set; }

        /// <summary>
        /// Set by the portal when an included product is out of stock; the package cannot then be
        /// bought.
        /// </summary>
        public bool QuantityNotAvailable { get; set; }
    }
}
