// Part of the stand-in portal (stubs/Server); a record of data.json: a class with its sessions.
namespace StandInPortal.Data;

/// <summary>
/// A class with its sessions.
/// </summary>
public class ClassItem
{
    public int Id { get; set; }
    public int CategoryId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Image { get; set; }
    public double Price { get; set; }
    public double DiscountedPrice { get; set; }
    public int LocationId { get; set; }
    public int StaffId { get; set; }
    /// <summary>
    /// Seats per session.
    /// </summary>
    public int Seats { get; set; }
    public int MaxPerBooking { get; set; }
    public bool WaitList { get; set; }
    public int WaitListLimit { get; set; }
    /// <summary>
    /// 1 the whole series; 3 one session; 4 any sessions.
    /// </summary>
    public int SignupRequirementId { get; set; }
    public string AccessCode { get; set; }
    public List<int> MembershipIds { get; set; } = new();
    public List<int> FormIds { get; set; } = new();
    public List<int> AgreementIds { get; set; } = new();
    public List<AddOn> AddOns { get; set; } = new();
    public List<PaymentOption> PaymentOptions { get; set; } = new();
    public List<ClassSession> Sessions { get; set; } = new();
    public bool AllowMemberRegistration { get; set; }
    public string AgeLabel { get; set; }
    public bool PayLater { get; set; }
}
