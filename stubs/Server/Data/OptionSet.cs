// Part of the stand-in portal (stubs/Server); a record of data.json: one option set of a product (sizes, colors, a custom choice).
namespace StandInPortal.Data;

/// <summary>
/// One option set of a product (sizes, colors, a custom choice).
/// </summary>
public class OptionSet
{
    /// <summary>
    /// "1" size, "2" color, "3" custom, others further custom sets.
    /// </summary>
    public string Flag { get; set; }
    public string Title { get; set; }
    public List<ProductOption> Options { get; set; } = new();
}
