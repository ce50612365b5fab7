// Part of the stand-in portal (stubs/Server); a record of data.json: one included item of a held package and how much of it is used.
namespace StandInPortal.Data;

/// <summary>
/// One included item of a held package and how much of it is used.
/// </summary>
public class HeldPackageItem
{
    /// <summary>
    /// The package item id.
    /// </summary>
    public int Id { get; set; }
    public int ItemId { get; set; }
    public string ItemType { get; set; }
    public string Name { get; set; }
    public int Quantity { get; set; }
    public int Used { get; set; }
}
