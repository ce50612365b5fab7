namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The customer's preferred location. The portal sends LocationId "0" or an empty
    /// LocationName when no preference is set.
    /// </summary>
    public class LocationPreferenceModel
    {
        public string LocationId { get; set; }
        public string LocationName { get; set; }
    }
}
