using System;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// An announcement for the customer, from the portal or a push notification.
    /// </summary>
    public class NotificationListModel
    {
        /// <summary>
        /// Absolute address of the announcement's page; without one the announcement does not
        /// open.
        /// </summary>
        public string URL { get; set; }

        /// <summary>
        /// Sent back when the page is opened, to mark it read.
        /// </summary>
        public int NotificationPageId { get; set; }

        public DateTime MessageDateTime { get; set; }

        /// <summary>
        /// Unread; these make the notification count.
        /// </summary>
        public bool IsNew { get; set; }
    }
}
