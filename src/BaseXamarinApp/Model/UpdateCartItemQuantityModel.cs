namespace BaseXamarinApp.Model
{
    /// <summary>
    /// Request body of "modifyCartItemQuantity", which sets the quantity of one cart line.
    /// </summary>
    public class UpdateCartItemQuantityModel
    {
        public string requestType { get; set; }
        public string apiUsername { get; set; }
        public string apiKey { get; set; }
        public string customerId { get; set; }
        public string providerId { get; set; }

        /// <summary>
        /// The cart line's id.
        /// </summary>
        public string cartId { get; set; }

        public string itemId { get; set; }
        public int quantity { get; set; }
    }
}
