// Part of the stand-in portal (stubs/Server); a record of data.json: a product with its option sets and stock.
namespace StandInPortal.Data;

/// <summary>
/// A product with its option sets and stock.
/// </summary>
public class Product
{
    public int Id { get; set; }
    public int CategoryId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public double Price { get; set; }
    public double CasePrice { get; set; }
    public int UnitsPerCase { get; set; }
    public double DeliveryPrice { get; set; }
    public List<string> Images { get; set; } = new();
    /// <summary>
    /// 1, 2, 3 shipped (2 pickup optional, 3 pickup only); 4 no shipping.
    /// </summary>
    public int ShippingOption { get; set; }
    public int ManageInventory { get; set; }
    public int PurchaseLimit { get; set; }
    public List<OptionSet> OptionSets { get; set; } = new();
    public List<InventoryRecord> Inventory { get; set; } = new();
}
