namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The portal's answer to adding a line to the cart.
    /// </summary>
    public class SaveCartResponseModel
    {
        /// <summary>
        /// "Cart added" (or "Cart item updated") on success, compared ignoring case and outer
        /// spaces; otherwise the reason, which the pages search for "DUPLICATE", "PAYMENT" or
        /// "GROUPON SERVICE ITEM CANNOT BE ADDED TO CART".
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// The new line's id; add-on lines saved after it carry it as their ParentCartId.
        /// </summary>
        public string cartId { get; set; }
    }
}
