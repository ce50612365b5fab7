// Part of the stand-in portal (stubs/Server); a record of data.json: the stock of one option combination of a product.
namespace StandInPortal.Data;

/// <summary>
/// The stock of one option combination of a product.
/// </summary>
public class InventoryRecord
{
    public int Id { get; set; }
    /// <summary>
    /// One option id per option set; empty for a product without options.
    /// </summary>
    public List<int> OptionIds { get; set; } = new();
    public int Quantity { get; set; }
    public string BarCode { get; set; }
}
