// Part of the stand-in portal (stubs/Server): the sums of a cart, as the order charges them.
namespace StandInPortal.Portal;

/// <summary>
/// A cart's sums: the lines, less redeemed packages, membership discounts and the code applied,
/// plus shipping and its tax; never below 0.
/// </summary>
public record CartTotals(double Subtotal, double PackageDiscount, double MembershipDiscount, double CouponDiscount, double Shipping, double ShippingTax, double Total);
