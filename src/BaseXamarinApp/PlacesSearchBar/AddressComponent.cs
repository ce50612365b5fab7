namespace BaseXamarinApp.PlacesSearchBar
{
    /// <summary>
    /// One part of a place's address, e.g. its country.
    /// </summary>
    public class AddressComponent
    {
        public string LongName { get; set; }
    }
}
