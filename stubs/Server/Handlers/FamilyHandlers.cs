// Part of the stand-in portal (stubs/Server): the customer's family members and guests.
using StandInPortal.Data;
using StandInPortal.Portal;

namespace StandInPortal.Handlers;

/// <summary>
/// Family members (listed without the customer: the person pages add "Self" themselves),
/// relationships, guests brought along on a booking, and the class enrollment check.
/// </summary>
public static class FamilyHandlers
{
    public static void Register(Dispatcher d)
    {
        d.Add("getFamilyMembersList", r => r.Customer.Family.Select((f, i) => Views.Member(r.State, r.Customer, f, i + 1)).ToList());
        d.Add("saveFamilyMember", SaveMember);
        d.Add("deleteFamilyMember", DeleteMember);
        d.Add("getRelationship", r =>
        {
            _ = r.Customer;
            return r.State.Business.Relationships.Select(x => new { x.Id, x.Name }).ToList();
        });
        d.Add("saveGuestMember", SaveGuest);
        d.Add("getEnrolledMembers", Enrolled);
    }

    /// <summary>Adds a member (memberId 0) or changes one; false when it cannot.</summary>
    static object SaveMember(PortalRequest r)
    {
        var c = r.Customer;
        var first = (r.Str("firstName") ?? "").Trim();
        if (first.Length == 0)
            return false;
        FamilyMember f;
        var id = r.Int("memberId");
        if (id != 0)
        {
            f = c.Family.FirstOrDefault(x => x.Id == id);
            if (f == null)
                return false;
        }
        else
        {
            f = new FamilyMember { Id = r.State.NextId() };
            c.Family.Add(f);
        }
        f.FirstName = first;
        f.MiddleName = r.Str("middleName")?.Trim();
        f.LastName = r.Str("lastName")?.Trim();
        f.RelationId = r.Int("relationShip", 6);
        f.EmgContactRelationId = r.Int("contactrelationship", 6);
        f.EmgContactName = r.Str("emgcontactName");
        f.EmgContactPhone = r.Str("emgcontactphone");
        f.Gender = r.Str("gender");
        f.Dob = Dates.TryDay(r.Str("doB"), out var dob) ? Dates.Iso(dob) : "";
        f.Email = r.Str("email")?.Trim();
        f.HomePhone = r.Str("phone");
        f.MobilePhone = r.Str("mobile");
        f.Details = r.Str("details");
        return true;
    }

    static object DeleteMember(PortalRequest r)
    {
        var c = r.Customer;
        var f = c.Family.FirstOrDefault(x => x.Id == r.Int("memberId"));
        if (f == null)
            return false;
        c.Family.Remove(f);
        return true;
    }

    /// <summary>
    /// Stores a guest and answers the new guest's id as text; "Guest is Already Member Added"
    /// when the e-mail is already a guest's or a family member's.
    /// </summary>
    static object SaveGuest(PortalRequest r)
    {
        var c = r.Customer;
        var first = (r.Str("guestFirstName") ?? "").Trim();
        var last = (r.Str("guestLastName") ?? "").Trim();
        var email = (r.Str("guestEmail") ?? "").Trim();
        if (first.Length == 0)
            throw new PortalError(400, "guestFirstName is required.");
        bool Same(string a, string b) => a.Length > 0 && string.Equals(a, b?.Trim(), StringComparison.OrdinalIgnoreCase);
        var known = email.Length > 0
            ? c.Guests.Any(g => Same(email, g.Email)) || c.Family.Any(f => Same(email, f.Email)) || Same(email, c.Email)
            : c.Guests.Any(g => Same(first, g.FirstName) && Same(last, g.LastName));
        if (known)
            return "Guest is Already Member Added";
        var guest = new Guest { Id = r.State.NextId(), FirstName = first, LastName = last, Email = email, Dob = Dates.TryDay(r.Str("guestDob"), out var dob) ? Dates.Iso(dob) : "" };
        c.Guests.Add(guest);
        return guest.Id.ToString();
    }

    /// <summary>
    /// Whether any of the members (comma-separated ids, 0 or empty for the customer) already has
    /// a seat in any of the sessions (or the class, when no session is named).
    /// </summary>
    static object Enrolled(PortalRequest r)
    {
        var c = r.Customer;
        var memberIds = (r.Str("memberId") ?? "").Split(',', StringSplitOptions.TrimEntries).Select(x => int.TryParse(x, out var id) ? id : 0).ToList();
        var classId = r.Int("classId");
        var sessions = r.Ids("sessionId");
        return r.Data.ClassEnrollments.Any(e => e.CustomerId == c.Id && memberIds.Contains(e.MemberId) && e.ClassId == classId && e.Status == "enrolled"
            && (sessions.Count == 0 || sessions.Contains(e.SessionId)));
    }
}
