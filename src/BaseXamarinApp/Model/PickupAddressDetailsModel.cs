namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The store address where products are picked up.
    /// </summary>
    public class PickupAddressDetailsModel
    {
        /// <summary>
        /// Null when the business has no pickup address.
        /// </summary>
        public string PickupAddress { get; set; }
    }
}
