namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One upcoming appointment or class of the customer, as the dashboard's schedule tile lists
    /// it ("name - date").
    /// </summary>
    public class DashboardUpCommingSchedulesModel
    {
        public string ItemName { get; set; }

        /// <summary>
        /// Shown as the portal sends it; the app does not parse it.
        /// </summary>
        public string ScheduleDate { get; set; }
    }
}
