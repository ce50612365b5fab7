namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The portal's answer to a referral code (coupon type 4).
    /// </summary>
    public class ReferralCodeCouponModel
    {
        /// <summary>
        /// The amount taken off; 0 when the code is not valid.
        /// </summary>
        public double Amount { get; set; }
    }
}
