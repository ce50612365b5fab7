// Part of the stand-in portal (stubs/Server); a record of data.json: a placed order: the cart lines it took, its invoice and how it was paid.
using Newtonsoft.Json.Linq;

namespace StandInPortal.Data;

/// <summary>
/// A placed order: the cart lines it took, its invoice and how it was paid.
/// </summary>
public class Order
{
    public int Id { get; set; }
    public int CustomerId { get; set; }
    public int InvoiceId { get; set; }
    public string Date { get; set; }
    public List<JObject> Lines { get; set; } = new();
    public double Total { get; set; }
    public double Discount { get; set; }
    public double Shipping { get; set; }
    public bool PayLater { get; set; }
    /// <summary>
    /// The card paid with; 0 for none.
    /// </summary>
    public int CardId { get; set; }
    public string CouponCode { get; set; }
    public int BillingAddressId { get; set; }
}
