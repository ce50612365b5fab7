// Part of the stand-in portal (stubs/Server); a record of data.json: a family member of a customer.
namespace StandInPortal.Data;

/// <summary>
/// A family member of a customer.
/// </summary>
public class FamilyMember
{
    public int Id { get; set; }
    public string FirstName { get; set; }
    public string MiddleName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string HomePhone { get; set; }
    public string MobilePhone { get; set; }
    public string Gender { get; set; }
    /// <summary>
    /// "yyyy-MM-dd", or empty.
    /// </summary>
    public string Dob { get; set; }
    public int RelationId { get; set; }
    public string Details { get; set; }
    public string EmgContactName { get; set; }
    public int EmgContactRelationId { get; set; }
    public string EmgContactPhone { get; set; }
}
