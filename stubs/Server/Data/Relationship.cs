// Part of the stand-in portal (stubs/Server); a record of data.json: a relationship a family member can have to the customer.
namespace StandInPortal.Data;

/// <summary>
/// A relationship a family member can have to the customer.
/// </summary>
public class Relationship
{
    public int Id { get; set; }
    public string Name { get; set; }
}
