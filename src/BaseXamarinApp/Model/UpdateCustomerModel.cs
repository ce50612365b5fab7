namespace BaseXamarinApp.Model
{
    /// <summary>
    /// Request body of "saveCustomer" when the customer edits the profile.
    /// </summary>
    public class UpdateCustomerModel
    {
        public string requestType { get; set; }
        public string apiUsername { get; set; }
        public string apiKey { get; set; }
        public string customerId { get; set; }
        public string serviceProviderId { get; set; }
        public string firstName { get; set; }
        public string middleName { get; set; }
        public string lastName { get; set; }
        public string email { get; set; }

        /// <summary>
        /// The gender's name, e.g. "Female".
        /// </summary>
        public string gender { get; set; }

        /// <summary>
        /// "MM/dd/yyyy", or "" for none.
        /// </summary>
        public string dateOfBirth { get; set; }

        public string phone { get; set; }
        public string mobile { get; set; }
        public string businessPhone { get; set; }
        public string businessName { get; set; }
        public string website { get; set; }
        public string fax { get; set; }
        public string memberId { get; set; }

        /// <summary>
        /// A CarrierModel.CarrierId, or "".
        /// </summary>
        public string carrier { get; set; }
    }
}
