namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The customer's membership check-in barcode.
    /// </summary>
    public class DashboardMembershipBarCodeModel
    {
        /// <summary>
        /// The member id of the customer's profile; empty when none was entered.
        /// </summary>
        public string idNumber { get; set; }

        /// <summary>
        /// Address of the barcode image; empty when the customer has no membership.
        /// </summary>
        public string barcodeUrl { get; set; }
    }
}
