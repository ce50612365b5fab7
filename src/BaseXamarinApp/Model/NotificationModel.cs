namespace BaseXamarinApp.Model
{
    /// <summary>
    /// SQLite row of a notification kept on the phone.
    /// </summary>
    public class NotificationModel
    {
        public string CustomerId { get; set; }
        public string ProviderId { get; set; }

        /// <summary>
        /// "yyyy-MM-dd"; compared as text.
        /// </summary>
        public string MessageDate { get; set; }

        public bool IsNew { get; set; }
        public bool IsReadDone { get; set; }
    }
}
