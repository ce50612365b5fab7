namespace BaseXamarinApp.Model
{
    /// <summary>
    /// An unpaid invoice, as listed on the outstanding payments page. The file sits in its own
    /// folder because OutStandingPaymentModel.cs (the payment request) differs from its name only
    /// in case, and the build treats two such names in one folder as the same item.
    /// </summary>
    public class OutstandingPaymentModel
    {
        public string InvoiceNumber { get; set; }
        public double Amount { get; set; }

        /// <summary>
        /// The invoice's items as one text.
        /// </summary>
        public string Items { get; set; }

        /// <summary>
        /// Only invoices with this set count toward the page's total.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
