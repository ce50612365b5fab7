using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A way to pay for a service; the cart takes Option as PaymentOption.
    /// </summary>
    public class AppointmentPaymentOptionModel
    {
        public string Option { get; set; }
        public decimal Price { get; set; }
        public bool IsSelected { get; set; }
        public Color CellSelectedItemOutlineColor { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
    }
}
