namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The customer's message preferences. The Unsubscribe* flags mean the customer opted out, so
    /// the page shows them inverted.
    /// </summary>
    public class CustomerPreferenceModel
    {
        public bool EmailAppointmentReminder { get; set; }
        public bool EmailConfirmation { get; set; }
        public bool EmailSpecialOffers { get; set; }
        public bool EmailNewsletter { get; set; }
        public bool EmailRatingFeedback { get; set; }
        public bool UnsubscribeAutoresponder { get; set; }
        public bool UnsubscribeAllEmail { get; set; }
        public bool TextAppointmentReminder { get; set; }
        public bool TextConfirmation { get; set; }
        public bool UnsubscribeAllText { get; set; }
        public bool MobileNotificationAppointmentReminder { get; set; }
        public bool MobileNotificationSpecialOffers { get; set; }
        public bool MobileNotificationNewsletter { get; set; }
        public bool MobileNotificationUnsubscribeAutoresponder { get; set; }
    }
}
