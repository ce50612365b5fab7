using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A way to pay for a class. Name "PER SESSION" (any case) sends the customer to pick
    /// sessions.
    /// </summary>
    public class ClassPaymentOptionModel
    {
        /// <summary>
        /// "0" stands for no option chosen.
        /// </summary>
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The text the review page shows for the chosen option.
        /// </summary>
        public string PaymentType { get; set; }

        public decimal Amount { get; set; }
        public bool ShowFullAmount { get; set; }
        public bool IsInstallment { get; set; }
        public decimal InstallmentAmount { get; set; }
        public int NoOfInstallments { get; set; }
        public bool Selected { get; set; }
        public Color CellSelectedItemOutlineColor { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
    }
}
