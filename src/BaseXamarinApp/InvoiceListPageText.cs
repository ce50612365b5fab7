/*
 * Holds the invoice list page's texts as settable properties, with the date-range filter's texts
 * grouped in a nested InvoiceFilterText.
 */
namespace BaseXamarinApp
{
    /// <summary>
    /// The texts of the invoice list page (Constants.ModuleLanguageConstants.MyInvoiceListPage).
    /// </summary>
    public class InvoiceListPageText
    {
        public string SelectPaymentStatus { get; set; }
        public string NoRecordsFound { get; set; }
        public string TotalOutstanding { get; set; }
        public string PayAmount { get; set; }
        public string OkLabel { get; set; }
        public string CancelLabel { get; set; }
        /// <summary>
        /// Null until set, as in any new instance.
        /// </summary>
        public InvoiceFilterText InvoiceFilter { get; set; }
    }
}
