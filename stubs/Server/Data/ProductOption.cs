// Part of the stand-in portal (stubs/Server); a record of data.json: one choice of a product option set.
namespace StandInPortal.Data;

/// <summary>
/// One choice of a product option set.
/// </summary>
public class ProductOption
{
    public int Id { get; set; }
    /// <summary>
    /// For a color, the color as hex text.
    /// </summary>
    public string Name { get; set; }
    public string Description { get; set; }
    public double Surcharge { get; set; }
}
