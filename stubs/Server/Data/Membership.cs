// Part of the stand-in portal (stubs/Server); a record of data.json: a membership plan.
namespace StandInPortal.Data;

/// <summary>
/// A membership plan.
/// </summary>
public class Membership
{
    public int Id { get; set; }
    public int CategoryId { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public string Details { get; set; }
    public string Image { get; set; }
    public double Price { get; set; }
    public string Duration { get; set; }
    public string Expiration { get; set; }
    public int DurationMonths { get; set; } = 1;
    /// <summary>
    /// "individual", "family", "group" or "corporate".
    /// </summary>
    public string SignupType { get; set; }
    public int NoOfMembers { get; set; }
    public int NoOfAdditionalMembers { get; set; }
    public double AdditionalMemberPrice { get; set; }
    public bool AllowMemberRegistration { get; set; }
    public List<int> LocationIds { get; set; } = new();
    public List<IncludedItem> Items { get; set; } = new();
    /// <summary>
    /// Discount its holder gets on appointments.
    /// </summary>
    public double ServiceDiscountPercent { get; set; }
    public List<PaymentOption> PaymentOptions { get; set; } = new();
}
