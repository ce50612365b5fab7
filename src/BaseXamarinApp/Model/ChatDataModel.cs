namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One chat message between the customer and a staff member.
    /// </summary>
    public class ChatDataModel
    {
        /// <summary>
        /// Increases with each message; the highest one seen is sent back as maxId.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The day the message belongs to; messages are grouped under this text as heading.
        /// </summary>
        public string FullDate { get; set; }

        public string MessageTime { get; set; }

        /// <summary>
        /// May hold HTML.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Address of the attached image, if any.
        /// </summary>
        public string ImageMessageSource { get; set; }

        public bool MessageRead { get; set; }
        public int SenderLoginId { get; set; }
        public int ReceiverLoginId { get; set; }
        public string SenderImageSource { get; set; }

        /// <summary>
        /// The message is from the staff member (shown on the left).
        /// </summary>
        public bool IsSender { get; set; }

        /// <summary>
        /// The message is from the customer (shown on the right).
        /// </summary>
        public bool IsReceiver { get; set; }

        public bool HasSenderImage { get; set; }
        public bool HasSenderMessage { get; set; }
        public bool HasReceiverImage { get; set; }
        public bool HasReceiverMessage { get; set; }
    }
}
