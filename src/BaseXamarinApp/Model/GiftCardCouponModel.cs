namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The portal's answer to a gift card code (coupon type 3).
    /// </summary>
    public class GiftCardCouponModel
    {
        /// <summary>
        /// The amount taken off; 0 when the code is not valid.
        /// </summary>
        public double Amount { get; set; }
    }
}
