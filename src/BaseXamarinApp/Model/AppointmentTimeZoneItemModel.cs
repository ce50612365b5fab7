namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A time zone offered in the slot pages' time zone picker, which shows TimeZone.
    /// </summary>
    public class AppointmentTimeZoneItemModel
    {
        public string Id { get; set; }
        public string TimeZone { get; set; }

        /// <summary>
        /// The zone's offset as text, e.g. "+5:30"; the pages match it against the device's own
        /// offset written the same way.
        /// </summary>
        public string GmtTime { get; set; }

        public string DayLightSaving { get; set; }

        /// <summary>
        /// Sort key of the picker. The pages set it to 0 on the zone to preselect, so the others
        /// need a higher value.
        /// </summary>
        public int orderBy { get; set; }
    }
}
