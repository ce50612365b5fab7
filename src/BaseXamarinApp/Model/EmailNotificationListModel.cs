using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One e-mail or text message sent to the customer, one row of a page of the log.
    /// </summary>
    public class EmailNotificationListModel
    {
        /// <summary>
        /// Total number of rows over all pages; the page reads it from the first row.
        /// </summary>
        public string EmailNotificationCount { get; set; }

        public string LogId { get; set; }
        public string SendDate { get; set; }
        public string Type { get; set; }
        public string Subject { get; set; }
        public string Status { get; set; }
        public Color CellItemBorderColor { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
    }
}
