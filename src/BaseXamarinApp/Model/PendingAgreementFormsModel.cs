using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A form or agreement waiting for the customer's signature.
    /// </summary>
    public class PendingAgreementFormsModel
    {
        /// <summary>
        /// Absolute address of the page where the form is signed.
        /// </summary>
        public string WebVwURLSource { get; set; }

        public string MemberName { get; set; }
        public string FormName { get; set; }
        public string Dob { get; set; }
        public string Status { get; set; }
        public string DateofSignature { get; set; }
        public bool ShowSignButton { get; set; }
        public bool ShowSignedButton { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
    }
}
