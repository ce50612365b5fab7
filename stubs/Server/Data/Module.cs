// Part of the stand-in portal (stubs/Server); a record of data.json: a module the app offers (appointment, class, membership, package, product, giftcard).
namespace StandInPortal.Data;

/// <summary>
/// A module the app offers (appointment, class, membership, package, product, giftcard).
/// </summary>
public class Module
{
    public string Type { get; set; }
    public string Name { get; set; }
    public string SingularName { get; set; }
    public string Image { get; set; }
}
