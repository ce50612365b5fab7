// Part of the stand-in portal (stubs/Server); a record of data.json: a code the cart accepts: promotion, deal-site voucher, gift card or referral code.
namespace StandInPortal.Data;

/// <summary>
/// A code the cart accepts: promotion, deal-site voucher, gift card or referral code.
/// </summary>
public class Coupon
{
    public int Id { get; set; }
    public string Code { get; set; }
    /// <summary>
    /// "promo", "dealsite", "giftcard" or "referral".
    /// </summary>
    public string Kind { get; set; }
    /// <summary>
    /// Fixed amount off (promo, deal-site, referral).
    /// </summary>
    public double Amount { get; set; }
    /// <summary>
    /// Percent off (promo).
    /// </summary>
    public double Percent { get; set; }
    /// <summary>
    /// Cart item types a promotion applies to; empty for all.
    /// </summary>
    public List<string> ItemTypes { get; set; } = new();
    /// <summary>
    /// The service a deal-site voucher pays for.
    /// </summary>
    public int ServiceId { get; set; }
    /// <summary>
    /// What is left on a gift card.
    /// </summary>
    public double Balance { get; set; }
    public bool Used { get; set; }
    /// <summary>
    /// Last valid day; empty for none.
    /// </summary>
    public string Expires { get; set; }
    /// <summary>
    /// Whose referral code it is.
    /// </summary>
    public int OwnerCustomerId { get; set; }
}
