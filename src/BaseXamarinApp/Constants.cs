namespace BaseXamarinApp
{
    /// <summary>
    /// Fixed names and texts. The two keys are Application.Properties keys; pages use them through
    /// nameof, so each value is its own name.
    /// </summary>
    public static class Constants
    {
        public const string backgroundImageSource = "backgroundImageSource";

        public const string NotificationCount = "NotificationCount";

        /// <summary>
        /// MessagingCenter message names.
        /// </summary>
        public static class MessageTypeConstants
        {
            /// <summary>
            /// Sent when the app's language changes, so the invoice page sets its texts again.
            /// </summary>
            public const string MyInvoicePage = "MyInvoicePage";
        }

        /// <summary>
        /// The texts of each module's pages.
        /// </summary>
        public static class ModuleLanguageConstants
        {
            public static InvoiceListPageText MyInvoiceListPage { get; } = new InvoiceListPageText
            {
                SelectPaymentStatus = "Select Payment Status",
                NoRecordsFound = "No Records Found.",
                TotalOutstanding = "Total Outstanding",
                PayAmount = "Pay Amount",
                OkLabel = "OK",
                CancelLabel = "Cancel",
                InvoiceFilter = new InvoiceFilterText
                {
                    InvoiceDateRange = "Invoice Date Range",
                    SelectDateRangeFromBelowOptions = "Select a date range from the options below",
                    InvoiceDate = "Invoice Date",
                    DueDate = "Due Date"
                }
            };
        }
    }
}
