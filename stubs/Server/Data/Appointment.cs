// Part of the stand-in portal (stubs/Server); a record of data.json: a booked (or bought but not yet scheduled) appointment.
namespace StandInPortal.Data;

/// <summary>
/// A booked (or bought but not yet scheduled) appointment.
/// </summary>
public class Appointment
{
    public int Id { get; set; }
    /// <summary>
    /// 0 for a walk-in customer.
    /// </summary>
    public int CustomerId { get; set; }
    /// <summary>
    /// 0 for the customer, else a family member.
    /// </summary>
    public int MemberId { get; set; }
    public int ServiceId { get; set; }
    public int LocationId { get; set; }
    public int StaffId { get; set; }
    /// <summary>
    /// "yyyy-MM-dd" or "today+N"; empty while unscheduled.
    /// </summary>
    public string Date { get; set; }
    /// <summary>
    /// "HH:mm".
    /// </summary>
    public string Time { get; set; }
    /// <summary>
    /// Minutes, add-ons included.
    /// </summary>
    public int Duration { get; set; }
    /// <summary>
    /// "booked", "unscheduled", "cancelled" or "completed".
    /// </summary>
    public string Status { get; set; } = "booked";
    public int InvoiceId { get; set; }
    public double Price { get; set; }
    public List<int> AddOnIds { get; set; } = new();
    public int AdditionalPersons { get; set; }
    public int PackageEnrollmentId { get; set; }
}
