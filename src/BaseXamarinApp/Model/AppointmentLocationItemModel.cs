namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A location where a service is offered.
    /// </summary>
    public class AppointmentLocationItemModel
    {
        public string Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// The location's time zone id, sent with the slot requests.
        /// </summary>
        public string TimeZoneId { get; set; }

        /// <summary>
        /// In miles.
        /// </summary>
        public double DistanceFromUser { get; set; }

        public bool IsSelected { get; set; }
    }
}
