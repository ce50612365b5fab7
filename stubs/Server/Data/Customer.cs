// Part of the stand-in portal (stubs/Server); a record of data.json: a customer with everything the portal keeps about them.
using Newtonsoft.Json.Linq;

namespace StandInPortal.Data;

/// <summary>
/// A customer with everything the portal keeps about them.
/// </summary>
public class Customer
{
    public int Id { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    public string FirstName { get; set; }
    public string MiddleName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string Gender { get; set; }
    /// <summary>
    /// "yyyy-MM-dd", or empty.
    /// </summary>
    public string Birthday { get; set; }
    public string HomePhone { get; set; }
    public string MobilePhone { get; set; }
    public string BusinessPhone { get; set; }
    public string BusinessName { get; set; }
    public string Fax { get; set; }
    public string Website { get; set; }
    public string Address { get; set; }
    public string ZipCode { get; set; }
    public string MemberId { get; set; }
    public string CarrierId { get; set; }
    public bool DisableChat { get; set; }
    public int LocationPreferenceId { get; set; }
    public double InstoreCredit { get; set; }
    /// <summary>
    /// CustomerPreferenceModel flags by name.
    /// </summary>
    public Dictionary<string, bool> Preferences { get; set; } = new();
    public List<FamilyMember> Family { get; set; } = new();
    public List<Guest> Guests { get; set; } = new();
    public List<Address> Addresses { get; set; } = new();
    public List<Card> Cards { get; set; } = new();
    public List<HeldMembership> Memberships { get; set; } = new();
    public List<HeldPackage> Packages { get; set; } = new();
    public List<Invoice> Invoices { get; set; } = new();
    public List<LoyaltyEntry> Loyalty { get; set; } = new();
    public List<Notification> Notifications { get; set; } = new();
    public List<EmailLogEntry> EmailLog { get; set; } = new();
    /// <summary>
    /// Forms filled in, agreements signed, and forms waiting for a signature.
    /// </summary>
    public List<CustomerForm> Forms { get; set; } = new();
    /// <summary>
    /// Keys issued at login.
    /// </summary>
    public List<string> ApiKeys { get; set; } = new();
    /// <summary>
    /// Device reports sent after login.
    /// </summary>
    public List<JObject> Devices { get; set; } = new();
}
