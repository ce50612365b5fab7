using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A staff member the customer can chat with.
    /// </summary>
    public class ChatContactListModel
    {
        /// <summary>
        /// Used as the receiver id when the chat is opened from the list, so it must be the
        /// contact's login id, the same value as LoginId.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Matched against the receiver id of a chat opened from a push notification.
        /// </summary>
        public string LoginId { get; set; }

        public string FullName { get; set; }

        /// <summary>
        /// "ONLINE" or "OFFLINE" (any case); offline opens the chat in leave-a-message mode.
        /// </summary>
        public string OnlineStatus { get; set; }

        /// <summary>
        /// Address of the contact's photo.
        /// </summary>
        public string ImageSource { get; set; }

        public string LastMessage { get; set; }
        public string LastMessageDate { get; set; }
        public bool IsLastMessageVisible { get; set; }

        /// <summary>
        /// Set by the list page when the customer opens the chat.
        /// </summary>
        public bool IsOpenforChat { get; set; }

        public Color ItemCellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
    }
}
