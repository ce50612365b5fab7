namespace BaseXamarinApp.PlacesSearchBar
{
    /// <summary>
    /// A place's address. A part the place does not have is null.
    /// </summary>
    public class Place
    {
        public string FormattedAddress { get; set; }

        /// <summary>
        /// The town or area, as text.
        /// </summary>
        public string Vicinity { get; set; }

        public AddressComponent StreetName { get; set; }

        public AddressComponent Country { get; set; }

        /// <summary>
        /// The state or province.
        /// </summary>
        public AddressComponent AdminArea { get; set; }

        public AddressComponent PostalCode { get; set; }
    }
}
