namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A saved address in its parts, as the address form loads it for editing.
    /// </summary>
    public class CustomerAddressByIdModel
    {
        /// <summary>
        /// "Home", "Business", "Office" or "Other".
        /// </summary>
        public string Type { get; set; }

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
        public bool DefaultBilling { get; set; }
        public bool DefaultShipping { get; set; }
    }
}
