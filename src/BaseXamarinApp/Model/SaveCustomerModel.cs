namespace BaseXamarinApp.Model
{
    /// <summary>
    /// Request body of "saveCustomer" (self-registration). Fields the business hides are sent as
    /// null.
    /// </summary>
    public class SaveCustomerModel
    {
        public string requestType { get; set; }
        public string customerId { get; set; }
        public string serviceProviderId { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string gender { get; set; }
        public string dateOfBirth { get; set; }
        public string phone { get; set; }
        public string mobile { get; set; }
        public string address { get; set; }
        public string zipCode { get; set; }
        public string businessPhone { get; set; }
        public string businessName { get; set; }
        public string website { get; set; }

        /// <summary>
        /// "1" when the terms were accepted, else "0".
        /// </summary>
        public string checkTerms { get; set; }

        /// <summary>
        /// "1" or "0".
        /// </summary>
        public string smsReminder { get; set; }
    }
}
