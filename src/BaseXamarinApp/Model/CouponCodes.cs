namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A code applied in the cart, sent with the order as couponcodes.
    /// </summary>
    public class CouponCodes
    {
        public string code { get; set; }

        /// <summary>
        /// The kind of code: "1" promotion, "2" deal-site voucher, "3" gift card, "4" referral.
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// The amount the code takes off, as text.
        /// </summary>
        public string discountamt { get; set; }
    }
}
