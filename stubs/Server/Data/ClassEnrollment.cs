// Part of the stand-in portal (stubs/Server); a record of data.json: a seat (or wait-list place) of a customer or family member in a class session.
namespace StandInPortal.Data;

/// <summary>
/// A seat (or wait-list place) of a customer or family member in a class session.
/// </summary>
public class ClassEnrollment
{
    public int Id { get; set; }
    public int CustomerId { get; set; }
    public int MemberId { get; set; }
    public int ClassId { get; set; }
    public int SessionId { get; set; }
    public bool WaitList { get; set; }
    public int InvoiceId { get; set; }
    public string Status { get; set; } = "enrolled";
}
