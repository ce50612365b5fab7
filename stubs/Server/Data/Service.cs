// Part of the stand-in portal (stubs/Server); a record of data.json: a bookable service (appointment).
namespace StandInPortal.Data;

/// <summary>
/// A bookable service (appointment).
/// </summary>
public class Service
{
    public int Id { get; set; }
    public int CategoryId { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// The title of the location page, e.g. "Massage".
    /// </summary>
    public string Type { get; set; }
    public string Description { get; set; }
    public string Image { get; set; }
    /// <summary>
    /// Minutes.
    /// </summary>
    public int Duration { get; set; }
    public double Price { get; set; }
    public bool ShowPrice { get; set; } = true;
    public string PriceRangeText { get; set; }
    public bool AllowFullPayment { get; set; } = true;
    public bool AllowDeposit { get; set; }
    public double Deposit { get; set; }
    public List<int> LocationIds { get; set; } = new();
    public List<int> StaffIds { get; set; } = new();
    public List<AddOn> AddOns { get; set; } = new();
    public List<int> FormIds { get; set; } = new();
    public List<int> AgreementIds { get; set; } = new();
    public int MaxAdditionalPersons { get; set; }
    public double AdditionalPersonPrice { get; set; }
    public string AdditionalPersonText { get; set; }
    /// <summary>
    /// The customer may book for family members and guests.
    /// </summary>
    public bool AllowMemberRegistration { get; set; }
    /// <summary>
    /// Members-only: the memberships that may book it.
    /// </summary>
    public List<int> MembershipIds { get; set; } = new();
    public string AccessCode { get; set; }
    public bool AtLeastOneAddOnRequired { get; set; }
    public bool MultipleBooking { get; set; }
    public bool MultiTasking { get; set; }
    public bool NewBookingProcess { get; set; }
    /// <summary>
    /// Bought as a number of appointments, scheduled later.
    /// </summary>
    public bool NoSlotSelection { get; set; }
    public string NoSlotSelectionText { get; set; }
    /// <summary>
    /// Needs a deal-site voucher at checkout.
    /// </summary>
    public bool GrouponRequired { get; set; }
    public bool PayLater { get; set; }
    /// <summary>
    /// Minutes between slot starts.
    /// </summary>
    public int SlotInterval { get; set; } = 30;
    public string Note { get; set; }
    public string ResourceDisplayName { get; set; }
}
