// Part of the stand-in portal (stubs/Server); a record of data.json: a category of services, classes, memberships, packages or products.
namespace StandInPortal.Data;

/// <summary>
/// A category of services, classes, memberships, packages or products.
/// </summary>
public class Category
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Image { get; set; }
}
