namespace BaseXamarinApp.Model
{
    public class EmailNotificationLogDetailsModel
    {
        public string FromEmail { get; set; }
        public string ToEmail { get; set; }
        public string Subject { get; set; }

        /// <summary>
        /// Parsed with DateTime.Parse in the device's culture before it is shown.
        /// </summary>
        public string SentDate { get; set; }

        /// <summary>
        /// The mail body as HTML.
        /// </summary>
        public string Content { get; set; }
    }
}
