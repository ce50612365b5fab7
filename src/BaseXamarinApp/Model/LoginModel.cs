namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The portal's answer to a login; null means the credentials were refused.
    /// </summary>
    public class LoginModel
    {
        public string ApiKey { get; set; }
        public string CustomerName { get; set; }
        public string CustomerId { get; set; }
        public string FullName { get; set; }
        public string MembsershipName { get; set; }

        /// <summary>
        /// "Active", "Expired", "Pending" or "On Hold"; the dashboard colours the membership by it.
        /// </summary>
        public string MembsershipStatus { get; set; }

        public bool CustomerDisableChat { get; set; }
    }
}
