// Part of the stand-in portal (stubs/Server); a record of data.json: a package of prepaid services, classes and products.
namespace StandInPortal.Data;

/// <summary>
/// A package of prepaid services, classes and products.
/// </summary>
public class Package
{
    public int Id { get; set; }
    public int CategoryId { get; set; }
    public string Name { get; set; }
    public string Details { get; set; }
    public string Image { get; set; }
    public double Price { get; set; }
    public string Duration { get; set; }
    public string Expiration { get; set; }
    public int ExpirationMonths { get; set; } = 12;
    public bool AllowMemberRegistration { get; set; }
    public List<int> LocationIds { get; set; } = new();
    public List<IncludedItem> Items { get; set; } = new();
    public List<PaymentOption> PaymentOptions { get; set; } = new();
}
