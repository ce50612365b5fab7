using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A form or agreement the customer has filled in, one row of a page of the list.
    /// </summary>
    public class CustomerFormsNotesModel
    {
        /// <summary>
        /// Total number of rows over all pages; the page reads it from the first row.
        /// </summary>
        public string FormsCount { get; set; }

        /// <summary>
        /// "dynamicForms" or "dynamicAgreements".
        /// </summary>
        public string Type { get; set; }

        public string NoteName { get; set; }

        /// <summary>
        /// Must parse with DateTime.Parse; the search re-sorts the rows by it.
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// Address of the filled-in document, opened in a web view.
        /// </summary>
        public string WebVwURLSource { get; set; }

        public string Familymember { get; set; }
        public string DisplayLabel { get; set; }
        public Color CellItemBorderColor { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
    }
}
