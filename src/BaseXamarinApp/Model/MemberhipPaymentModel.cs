using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A fee row of a membership (a way to pay for it). All rows go to the cart as its
    /// MembershipPaymentOptionModelList.
    /// </summary>
    public class MemberhipPaymentModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Plan { get; set; }
        public decimal Price { get; set; }

        /// <summary>
        /// The price with the registration fee, as a text to show.
        /// </summary>
        public string PricePlusRegFee { get; set; }

        /// <summary>
        /// Shows the row's extra "Price:" line.
        /// </summary>
        public bool IsAdditionalPayment { get; set; }

        public bool IsSelected { get; set; }
        public Color CellSelectedItemOutlineColor { get; set; }
    }
}
