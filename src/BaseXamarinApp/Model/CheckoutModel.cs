namespace BaseXamarinApp.Model
{
    /// <summary>
    /// Request body of "completeOrder", which turns the customer's cart into an order.
    /// </summary>
    public class CheckoutModel
    {
        public string requestType { get; set; }
        public string apiUsername { get; set; }
        public string apiKey { get; set; }
        public string customerId { get; set; }
        public string providerId { get; set; }
        public string deviceipaddress { get; set; }

        /// <summary>
        /// "1" to order now and pay later (no card), "0" to pay now.
        /// </summary>
        public string payLater { get; set; }

        public CouponCodes couponcodes { get; set; }
        public CheckoutCardDetails carddetails { get; set; }
    }
}
