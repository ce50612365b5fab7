using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A way to pay for a package. The chosen one goes to the cart as its PackagePaymentOptionModel.
    /// </summary>
    public class PackagePaymentModel
    {
        /// <summary>
        /// 0 stands for no option chosen.
        /// </summary>
        public int Id { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// The text the review page shows for the chosen option.
        /// </summary>
        public string PaymentType { get; set; }

        public decimal Amount { get; set; }
        public bool IsInstallmentPayment { get; set; }
        public decimal InstallmentAmount { get; set; }
        public int NoOfInstallments { get; set; }
        public bool IsSelected { get; set; }
        public Color CellSelectedItemOutlineColor { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
    }
}
