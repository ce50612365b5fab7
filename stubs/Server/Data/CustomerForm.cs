// Part of the stand-in portal (stubs/Server); a record of data.json: a form or agreement of a customer: pending, filled in or signed.
namespace StandInPortal.Data;

/// <summary>
/// A form or agreement of a customer: pending, filled in or signed.
/// </summary>
public class CustomerForm
{
    public int Id { get; set; }
    public int FormId { get; set; }
    public int MemberId { get; set; }
    /// <summary>
    /// "Pending", "Filled" or "Signed".
    /// </summary>
    public string Status { get; set; }
    public string Date { get; set; }
    public string ItemType { get; set; }
    public int ItemId { get; set; }
    public string Answer { get; set; }
}
