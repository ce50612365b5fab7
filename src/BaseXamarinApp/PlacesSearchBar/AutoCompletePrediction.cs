namespace BaseXamarinApp.PlacesSearchBar
{
    /// <summary>
    /// One suggested place: MainText is e.g. the street and number, SecondaryText the town and
    /// country. Place_ID is what Places.GetPlace needs for the details.
    /// </summary>
    public class AutoCompletePrediction
    {
        public string Place_ID { get; set; }

        public string MainText { get; set; }

        public string SecondaryText { get; set; }
    }
}
