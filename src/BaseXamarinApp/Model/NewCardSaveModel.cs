namespace BaseXamarinApp.Model
{
    /// <summary>
    /// Request body of "saveCreditCard", which stores a card for the customer.
    /// </summary>
    public class NewCardSaveModel
    {
        public string requestType { get; set; }
        public string apiUsername { get; set; }
        public string apiKey { get; set; }
        public string customerId { get; set; }
        public string providerId { get; set; }
        public string gateway { get; set; }

        /// <summary>
        /// Digits only.
        /// </summary>
        public string cardnumber { get; set; }

        /// <summary>
        /// Four digits, e.g. "2027".
        /// </summary>
        public string expiryYear { get; set; }

        /// <summary>
        /// Two digits, e.g. "07".
        /// </summary>
        public string expiryMonth { get; set; }

        public string cvv { get; set; }
        public string cardholdername { get; set; }
        public bool SaveCard { get; set; }
    }
}
