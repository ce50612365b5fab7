// Part of the stand-in portal (stubs/Server); a record of data.json: a gift card the customer can buy.
namespace StandInPortal.Data;

/// <summary>
/// A gift card the customer can buy.
/// </summary>
public class GiftCard
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Details { get; set; }
    public double Amount { get; set; }
    public string Image { get; set; }
}
