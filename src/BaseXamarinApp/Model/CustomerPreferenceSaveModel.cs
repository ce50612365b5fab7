/*
 * Carries the customer's message preferences to the portal: first the request credentials and ids,
 * then one string field for each flag of CustomerPreferenceModel, under the same name in lower
 * camel case.
 */
namespace BaseXamarinApp.Model
{
    /// <summary>
    /// Request body of "saveCustomerPreferences". Each preference is the string "1" or "0".
    /// </summary>
    public class CustomerPreferenceSaveModel
    {
        /// <summary>
        /// Identifies the call; the five fields up to providerId are not preferences.
        /// </summary>
        public string requestType { get; set; }
        public string apiUsername { get; set; }
        public string apiKey { get; set; }
        public string customerId { get; set; }
        public string providerId { get; set; }
        public string emailAppointmentReminder { get; set; }
        public string emailConfirmation { get; set; }
        public string emailSpecialOffers { get; set; }
        public string emailNewsletter { get; set; }
        public string emailRatingFeedback { get; set; }
        /// <summary>
        /// Like the other unsubscribe fields, "1" here means opted out, the inverse of the toggle
        /// the page shows.
        /// </summary>
        public string unsubscribeAutoresponder { get; set; }
        public string unsubscribeAllEmail { get; set; }
        public string textAppointmentReminder { get; set; }
        public string textConfirmation { get; set; }
        public string unsubscribeAllText { get; set; }
        /// <summary>
        /// CustomerPreferenceModel has no unsubscribe-all flag for mobile notifications; the field
        /// after these four carries it.
        /// </summary>
        public string mobileNotificationAppointmentReminder { get; set; }
        public string mobileNotificationSpecialOffers { get; set; }
        public string mobileNotificationNewsletter { get; set; }
        public string mobileNotificationUnsubscribeAutoresponder { get; set; }

        /// <summary>
        /// "1" when every mobile notification is off; otherwise left unset (null).
        /// </summary>
        public string unsubscribeAllmobileNotification { get; set; }
    }
}
