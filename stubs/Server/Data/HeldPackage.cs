// Part of the stand-in portal (stubs/Server); a record of data.json: a package a customer bought, with what is left of it.
namespace StandInPortal.Data;

/// <summary>
/// A package a customer bought, with what is left of it.
/// </summary>
public class HeldPackage
{
    /// <summary>
    /// The enrollment id.
    /// </summary>
    public int Id { get; set; }
    public int PackageId { get; set; }
    public int MemberId { get; set; }
    public string PurchaseDate { get; set; }
    public string ExpiryDate { get; set; }
    public int InvoiceId { get; set; }
    public List<HeldPackageItem> Items { get; set; } = new();
}
