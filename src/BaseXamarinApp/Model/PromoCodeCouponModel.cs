namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The portal's answer to a promotion code (coupon type 1).
    /// </summary>
    public class PromoCodeCouponModel
    {
        /// <summary>
        /// The discount in currency units; 0 when the code was refused, and Message then says
        /// why.
        /// </summary>
        public double Amount { get; set; }

        /// <summary>
        /// The names of the cart items the discount applies to, as one text.
        /// </summary>
        public string ItemNames { get; set; }

        public string Message { get; set; }
    }
}
