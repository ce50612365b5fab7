// Part of the stand-in portal (stubs/Server); a record of data.json: a saved address of a customer.
namespace StandInPortal.Data;

/// <summary>
/// A saved address of a customer.
/// </summary>
public class Address
{
    public int Id { get; set; }
    /// <summary>
    /// "Home", "Business", "Office" or "Other".
    /// </summary>
    public string Type { get; set; }
    /// <summary>
    /// The one-line address picked from suggestions, if any.
    /// </summary>
    public string Text { get; set; }
    public string Street { get; set; }
    public string Suite { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string ZipCode { get; set; }
    public string Country { get; set; }
    public bool DefaultShipping { get; set; }
    public bool DefaultBilling { get; set; }
}
