// Part of the stand-in portal (stubs/Server); a record of data.json: an add-on offered with a service or a class: another service or a product.
namespace StandInPortal.Data;

/// <summary>
/// An add-on offered with a service or a class: another service or a product.
/// </summary>
public class AddOn
{
    public int Id { get; set; }
    /// <summary>
    /// "service" or "product".
    /// </summary>
    public string Type { get; set; }
    public int ItemId { get; set; }
    public string Name { get; set; }
    public double Price { get; set; }
    /// <summary>
    /// Minutes a service add-on adds to the appointment.
    /// </summary>
    public int Duration { get; set; }
}
