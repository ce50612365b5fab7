namespace BaseXamarinApp.Model
{
    /// <summary>
    /// How the slot calendar picks its time zone. TimezoneView "customer" preselects the zone
    /// matching the device's offset; any other value preselects the zone whose Id is SpTimezoneId.
    /// </summary>
    public class AvailabiltiyCalenderTimeZoneItemModel
    {
        public string TimezoneView { get; set; }
        public string SpTimezoneId { get; set; }
    }
}
