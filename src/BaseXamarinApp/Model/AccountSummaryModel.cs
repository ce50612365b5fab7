namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One invoice of the account summary for a year.
    /// </summary>
    public class AccountSummaryModel
    {
        public string InvoiceNumber { get; set; }
        public string InvoiceDate { get; set; }
        public double DueAmount { get; set; }
        public double PaidAmount { get; set; }
        public double Balance { get; set; }

        /// <summary>
        /// Only invoices with this set count toward the page's totals.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
