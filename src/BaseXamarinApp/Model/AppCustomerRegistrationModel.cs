namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The portal's sign-up settings for the app, read on the login page.
    /// </summary>
    public class AppCustomerRegistrationModel
    {
        /// <summary>
        /// True when the business does not allow customers to sign up from the app; the sign-up
        /// link is then hidden.
        /// </summary>
        public bool OnlineRestriction { get; set; }

        public RequiredFieldsModel RequiredFields { get; set; }
    }
}
