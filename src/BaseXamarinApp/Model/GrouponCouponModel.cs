namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The portal's answer to a deal-site code (coupon type 2).
    /// </summary>
    public class GrouponCouponModel
    {
        /// <summary>
        /// Above 0 when the code was accepted; otherwise Message says why not.
        /// </summary>
        public int GrouponId { get; set; }

        public double Amount { get; set; }
        public string Message { get; set; }
    }
}
