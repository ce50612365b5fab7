// Part of the stand-in portal (stubs/Server); a record of data.json: an item a membership or package includes.
namespace StandInPortal.Data;

/// <summary>
/// An item a membership or package includes.
/// </summary>
public class IncludedItem
{
    public int ItemId { get; set; }
    /// <summary>
    /// "service", "class" or "product".
    /// </summary>
    public string ItemType { get; set; }
    public string Name { get; set; }
    public int Quantity { get; set; }
    public string Discount { get; set; }
}
