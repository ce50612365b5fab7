// Part of the stand-in portal (stubs/Server): the dashboard's tiles and what they show.
using Newtonsoft.Json.Linq;
using StandInPortal.Portal;

namespace StandInPortal.Handlers;

/// <summary>
/// Dashboard configuration, upcoming schedule, membership barcodes and outstanding balance.
/// </summary>
public static class DashboardHandlers
{
    /// <summary>Every tile the dashboard knows, in the order of their Sequence (1..n).</summary>
    static readonly string[] Tiles =
    {
        "OutStandingBalance", "PendingFroms", "UpcomingSchedules", "Annoucements", "Barcode",
        "UpdateCreditcard", "MembershipInformation", "ContactandHours", "FormsOrAgreements", "SocialMedia",
    };

    public static void Register(Dispatcher d)
    {
        d.Add("getDashboardConfigurationList", Configuration);
        d.Add("getUpCommingSchedulesList", Upcoming);
        d.Add("getDashboardMembershipBarcode", Barcode);
        d.Add("getCustomerFamilyMembershipBarcode", FamilyBarcodes);
        d.Add("getCustomerOutstandingBalance", r => Math.Round(r.Customer.Invoices.Where(i => i.Status != "Paid").Sum(i => i.Amount - i.PaidAmount), 2));
    }

    /// <summary>DashboardConfigurationModel: every tile on, numbered 1..n without gaps.</summary>
    static object Configuration(PortalRequest r)
    {
        _ = r.Customer;
        var titles = r.State.Business.DashboardTitles;
        var model = new JObject();
        for (var i = 0; i < Tiles.Length; i++)
        {
            model[Tiles[i]] = true;
            model[Tiles[i] + "DisplayName"] = titles.TryGetValue(Tiles[i], out var title) ? title : Tiles[i];
            model[Tiles[i] + "Sequence"] = i + 1;
        }
        return model;
    }

    /// <summary>
    /// The coming appointments (appointment=1) and classes (class=1), soonest first; five at most.
    /// </summary>
    static object Upcoming(PortalRequest r)
    {
        var c = r.Customer;
        var appointments = r.Str("appointment") != "0";
        var classes = r.Str("class") != "0";
        return Purchases.Upcoming(r.State, c, appointments, classes).Take(5)
            .Select(u => new { ItemName = u.name, ScheduleDate = Dates.Display(u.start) }).ToList();
    }

    /// <summary>
    /// The customer's member id and, while a membership is active, the address of its barcode.
    /// </summary>
    static object Barcode(PortalRequest r)
    {
        var c = r.Customer;
        var active = r.State.ActiveMemberships(c).Any(h => h.MemberIds.Contains(0));
        var id = c.MemberId ?? "";
        return new { idNumber = id, barcodeUrl = active && id.Length > 0 ? r.Abs("/barcode/" + Uri.EscapeDataString(id)) : "" };
    }

    /// <summary>A barcode for each person an active membership covers.</summary>
    static object FamilyBarcodes(PortalRequest r)
    {
        var c = r.Customer;
        var people = r.State.ActiveMemberships(c).SelectMany(h => h.MemberIds.Concat(h.AdditionalMemberIds)).Distinct().ToList();
        return people.Select(p => new
        {
            Name = r.State.PersonName(c, p),
            BarcodeUrl = r.Abs("/barcode/" + Uri.EscapeDataString(p == 0 ? (string.IsNullOrEmpty(c.MemberId) ? "M-" + c.Id : c.MemberId) : "M-" + c.Id + "-" + p)),
        }).Where(x => x.Name.Length > 0).ToList();
    }
}
