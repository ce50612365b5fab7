// Part of the stand-in portal (stubs/Server): what a code entered in the cart is worth.
using StandInPortal.Data;

namespace StandInPortal.Portal;

/// <summary>
/// The outcome of checking a code against a cart: the amount it takes off (0 when refused), the
/// names of the items it applies to and a message for the customer.
/// </summary>
public class CouponResult
{
    public Coupon Coupon { get; set; }

    public double Amount { get; set; }

    public string ItemNames { get; set; } = "";

    public string Message { get; set; } = "";

    /// <summary>The deal-site voucher's id when it was accepted, else 0.</summary>
    public int GrouponId { get; set; }
}
