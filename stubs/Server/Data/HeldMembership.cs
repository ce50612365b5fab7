// Part of the stand-in portal (stubs/Server); a record of data.json: a membership a customer bought.
namespace StandInPortal.Data;

/// <summary>
/// A membership a customer bought.
/// </summary>
public class HeldMembership
{
    public int Id { get; set; }
    public int MembershipId { get; set; }
    /// <summary>
    /// Who it covers: 0 is the customer.
    /// </summary>
    public List<int> MemberIds { get; set; } = new();
    public List<int> AdditionalMemberIds { get; set; } = new();
    public string StartDate { get; set; }
    public string EndDate { get; set; }
    public string Status { get; set; } = "Active";
    public int InvoiceId { get; set; }
    /// <summary>
    /// The card a recurring plan is billed to.
    /// </summary>
    public int CardId { get; set; }
}
