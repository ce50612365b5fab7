namespace BaseXamarinApp.Model
{
    /// <summary>
    /// Request body of "saveChatMessage".
    /// </summary>
    public class ChatSendModel
    {
        public string requestType { get; set; }
        public string apiUsername { get; set; }
        public string apiKey { get; set; }
        public string customerId { get; set; }
        public string providerId { get; set; }
        public string receiverId { get; set; }
        public string message { get; set; }

        /// <summary>
        /// The attached image's bytes, or null; JSON carries it as base64.
        /// </summary>
        public byte[] imagefile { get; set; }

        /// <summary>
        /// 1 when the phone is on daylight saving time, else 0.
        /// </summary>
        public int dst { get; set; }

        /// <summary>
        /// The phone's base UTC offset as "+H:M", e.g. "+5:30".
        /// </summary>
        public string customerDeviceTimeZone { get; set; }

        /// <summary>
        /// Highest message id the page already shows.
        /// </summary>
        public string maxId { get; set; }
    }
}
