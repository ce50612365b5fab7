// Part of the stand-in portal (stubs/Server); a record of data.json: a loyalty points entry.
namespace StandInPortal.Data;

/// <summary>
/// A loyalty points entry.
/// </summary>
public class LoyaltyEntry
{
    public string Date { get; set; }
    public string InvoiceNumber { get; set; }
    public int Points { get; set; }
    public string Status { get; set; }
}
