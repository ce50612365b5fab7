/*
 * Serves the notification and chat pages: listing push and email notifications and their log
 * details, marking notifications and chat messages as read, listing chat contacts, and reading and
 * posting chat messages. Each method forwards to the same-named method on
 * RestCommonService.Current. Nothing is awaited, so the request finishes before the completed task
 * is returned, and any failure surfaces when that task is awaited.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Business.Common;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public class ChatBusiness : IChatBusiness
    {
        #region Notification

        public async Task<IEnumerable<NotificationListModel>> GetNotificationList(string customername, string apikey, string queryParameter)
        {
            var getNotificationList = RestCommonService.Current.GetNotificationList(
                   customername, apikey, queryParameter);
            return getNotificationList;
        }

        /// <summary>
        /// Marking as read is sent as a GET read, not a post; the string is the portal's JSON
        /// string answer as sent.
        /// </summary>
        public async Task<string> SetNotificationReadStatus(string customername, string apikey, string queryParameter)
        {
            var setNotificationReadStatus = RestCommonService.Current.SetNotificationReadStatus(
                   customername, apikey, queryParameter);
            return setNotificationReadStatus;
        }

        public async Task<IEnumerable<EmailNotificationListModel>> GetEmailNotificationList(string customername, string apikey, string queryParameter)
        {
            var getEmailNotificationList = RestCommonService.Current.GetEmailNotificationList(
                   customername, apikey, queryParameter);
            return getEmailNotificationList;
        }

        /// <summary>
        /// Lacks the Get prefix but is still a GET read answering a list of log rows.
        /// </summary>
        public async Task<IEnumerable<EmailNotificationLogDetailsModel>> EmailNotificationLogDetailsList(string customername, string apikey, string queryParameter)
        {
            var emailNotificationLogDetailsList = RestCommonService.Current.EmailNotificationLogDetailsList(
                   customername, apikey, queryParameter);
            return emailNotificationLogDetailsList;
        }
        #endregion

        #region Chat

        /// <summary>
        /// An empty query fragment sends only the request type and the two credentials.
        /// </summary>
        public async Task<IEnumerable<ChatContactListModel>> GetContactList(string customername, string apikey, string queryParameter)
        {
            var getContactList = RestCommonService.Current.GetContactList(
                   customername, apikey, queryParameter);
            return getContactList;
        }

        public async Task<IEnumerable<ChatDataModel>> GetChatData(string customername, string apikey, string receiverId, string queryParameter)
        {
            var getChatData = RestCommonService.Current.GetChatData(
                   customername, apikey, queryParameter);
            return getChatData;
        }

        public async Task<string> SetChatMessageReadStatus(string customername, string apikey, string queryParameter)
        {
            var setChatMessageReadStatus = RestCommonService.Current.SetChatMessageReadStatus(
                   customername, apikey, queryParameter);
            return setChatMessageReadStatus;
        }

        /// <summary>
        /// The JSON is posted unchanged and must carry its own requestType; the portal answers with
        /// a message list, which is returned as it came.
        /// </summary>
        public async Task<IEnumerable<ChatDataModel>> SaveChatMessage(string receiverId, string json)
        {
            var saveChatMessage = RestCommonService.Current.SaveChatMessage(json);
            return saveChatMessage;
        }
        #endregion
    }
}
