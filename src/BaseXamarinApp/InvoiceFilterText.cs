namespace BaseXamarinApp
{
    /// <summary>
    /// The texts of the invoice page's date-range filter.
    /// </summary>
    public class InvoiceFilterText
    {
        public string InvoiceDateRange { get; set; }
        public string SelectDateRangeFromBelowOptions { get; set; }
        public string InvoiceDate { get; set; }
        public string DueDate { get; set; }
    }
}
