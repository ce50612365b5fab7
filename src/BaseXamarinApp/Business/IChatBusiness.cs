using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    /// <summary>
    /// Notifications, the e-mails sent to the customer, and chat with the business's staff.
    /// </summary>
    public interface IChatBusiness
    {
        #region Notification

        Task<IEnumerable<NotificationListModel>> GetNotificationList(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Marks the notification page in "&amp;customerId=..&amp;pageId=.." as read. The reply is not
        /// used.
        /// </summary>
        Task<string> SetNotificationReadStatus(string customername, string apikey, string queryParameter);
        /// <summary>
        /// One page: "&amp;customerId=..&amp;limit=..&amp;page=..&amp;searchName=..".
        /// </summary>
        Task<IEnumerable<EmailNotificationListModel>> GetEmailNotificationList(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The page passes "&amp;logId=..". The popup shows the first item.
        /// </summary>
        Task<IEnumerable<EmailNotificationLogDetailsModel>> EmailNotificationLogDetailsList(string customername, string apikey, string queryParameter);
        #endregion

        #region Chat

        Task<IEnumerable<ChatContactListModel>> GetContactList(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Messages with one contact newer than maxId. The query already holds the receiver id
        /// ("&amp;customerId=..&amp;receiverId=..&amp;maxId=..&amp;customerDeviceTimeZone=..&amp;dst=.."), so
        /// receiverId is not sent again.
        /// </summary>
        Task<IEnumerable<ChatDataModel>> GetChatData(string customername, string apikey, string receiverId, string queryParameter);
        /// <summary>
        /// Marks the messages in "&amp;chatIds=1,2," as read. The reply is not used.
        /// </summary>
        Task<string> SetChatMessageReadStatus(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Takes the caller's JSON (requestType "saveChatMessage"), which already holds receiverId
        /// and maxId; returns the messages newer than maxId, the one just sent included.
        /// </summary>
        Task<IEnumerable<ChatDataModel>> SaveChatMessage(string receiverId, string json);
        #endregion
    }
}
