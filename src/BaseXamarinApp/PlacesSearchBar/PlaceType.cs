namespace BaseXamarinApp.PlacesSearchBar
{
    /// <summary>
    /// The kind of place PlacesBar suggests.
    /// </summary>
    public enum PlaceType
    {
        Address
    }
}
