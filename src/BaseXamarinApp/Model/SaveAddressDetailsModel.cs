namespace BaseXamarinApp.Model
{
    /// <summary>
    /// An address as the address form sends it to be saved.
    /// </summary>
    public class SaveAddressDetailsModel
    {
        /// <summary>
        /// 0 for a new address, otherwise the id of the address to change.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The request, not the kind of address: "saveAddress" for a new address, "modifyAddress"
        /// for a change.
        /// </summary>
        public string Type { get; set; }

        public int CustomerId { get; set; }
        public int ProviderId { get; set; }

        /// <summary>
        /// The kind of address picked on the form: "Home", "Business", "Office" or "Other".
        /// </summary>
        public string LocationName { get; set; }

        public string Address { get; set; }
        public string StreetAddress { get; set; }

        /// <summary>
        /// The suite or apartment.
        /// </summary>
        public string Suit { get; set; }

        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }

        /// <summary>
        /// Make this the default shipping address.
        /// </summary>
        public bool ShippingAddress { get; set; }

        /// <summary>
        /// Make this the default billing address.
        /// </summary>
        public bool BillingAddress { get; set; }
    }
}
