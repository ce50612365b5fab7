namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A time zone the chat page can name: its display code and its IANA name.
    /// </summary>
    public class timezoneModel
    {
        public string TimeZoneCode { get; set; }
        public string TimeZoneName { get; set; }
    }
}
