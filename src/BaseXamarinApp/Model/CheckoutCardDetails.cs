namespace BaseXamarinApp.Model
{
    /// <summary>
    /// How an order or an outstanding-balance payment is paid, sent to the portal as carddetails.
    /// Either exitingcardid names a stored card, or it is "0" and the card fields carry a new
    /// card; with no payment step they are all empty.
    /// </summary>
    public class CheckoutCardDetails
    {
        /// <summary>
        /// The portal's payment gateway; "No Result" or "" when there is no card step.
        /// </summary>
        public string gateway { get; set; }

        /// <summary>
        /// The total to pay, as text.
        /// </summary>
        public string amount { get; set; }

        /// <summary>
        /// The billing address id, "0" or "" for none.
        /// </summary>
        public string selectedBillingAddress { get; set; }

        /// <summary>
        /// The stored card's id; "0" for a new card.
        /// </summary>
        public string exitingcardid { get; set; }

        public string cardholdername { get; set; }
        public string cardnumber { get; set; }
        public string expiryYear { get; set; }
        public string expiryMonth { get; set; }
        public string cvv { get; set; }

        /// <summary>
        /// "1" to keep the new card for later, "0" otherwise.
        /// </summary>
        public string saveCard { get; set; }
    }
}
