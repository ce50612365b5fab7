namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The portal's stock record for one product option combination (the member names are the
    /// portal's own spelling).
    /// </summary>
    public class InventoryByOptionModel
    {
        /// <summary>
        /// 0 when the combination has no inventory record.
        /// </summary>
        public int InvenotryId { get; set; }

        /// <summary>
        /// Units in stock.
        /// </summary>
        public int InvenotryQuanity { get; set; }
    }
}
