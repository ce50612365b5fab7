namespace BaseXamarinApp.Model
{
    /// <summary>
    /// Request body of "outstandingPayment", which pays the given invoices.
    /// </summary>
    public class OutStandingPaymentModel
    {
        public string requestType { get; set; }
        public string apiUsername { get; set; }
        public string apiKey { get; set; }
        public string customerId { get; set; }
        public string providerId { get; set; }
        public string deviceipaddress { get; set; }

        /// <summary>
        /// Comma-separated invoice ids.
        /// </summary>
        public string invoiceIds { get; set; }

        public CheckoutCardDetails carddetails { get; set; }
    }
}
