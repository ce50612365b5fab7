// Part of the stand-in portal (stubs/Server): the customer's purchases and upcoming schedule,
// computed from their appointments, class seats, memberships, packages and orders.
using StandInPortal.Data;
using static StandInPortal.Portal.CartPricing;

namespace StandInPortal.Portal;

/// <summary>
/// One list of everything a customer bought, newest first, as the purchases page pages through
/// it (CustomerPurchasesModel rows), and the dated bookings still to come.
/// </summary>
public static class Purchases
{
    public record Row(DateTime Sort, string ItemType, string ItemName, string EnrollmentId, string ItemId, string Location, string LocationId,
        string StaffResource, string ResourceId, string InvoiceId, object PackageItems, object MembershipItems);

    public static List<Row> Rows(PortalState state, Customer customer)
    {
        var rows = new List<Row>();
        string Who(int memberId) => memberId == 0 ? "" : " (" + state.PersonName(customer, memberId) + ")";
        string Inv(int id) => id == 0 ? "" : id.ToString();
        foreach (var a in state.Data.Appointments.Where(a => a.CustomerId == customer.Id && a.Status != "cancelled"))
        {
            var service = state.Service(a.ServiceId);
            var when = a.Status == "unscheduled" ? "not scheduled yet" : Dates.Display(Dates.Day(a.Date) + Dates.Time(a.Time));
            var sort = a.Status == "unscheduled" ? state.Today : Dates.Day(a.Date) + Dates.Time(a.Time);
            rows.Add(new Row(sort, "appointment", (service?.Name ?? "Appointment") + " - " + when + Who(a.MemberId), a.Id.ToString(), a.ServiceId.ToString(),
                state.Location(a.LocationId)?.Name ?? "", a.LocationId.ToString(), state.Staff(a.StaffId)?.Name ?? "Any available provider", a.StaffId.ToString(), Inv(a.InvoiceId), null, null));
        }
        foreach (var e in state.Data.ClassEnrollments.Where(e => e.CustomerId == customer.Id && e.Status != "cancelled"))
        {
            var cls = state.Class(e.ClassId);
            var session = cls?.Sessions.FirstOrDefault(s => s.Id == e.SessionId);
            var start = session == null ? state.Today : Dates.Day(session.Date) + Dates.Time(session.Time);
            rows.Add(new Row(start, "class", (cls?.Name ?? "Class") + " - " + Dates.Display(start) + (e.WaitList ? " (wait list)" : "") + Who(e.MemberId), e.Id.ToString(), e.ClassId.ToString(),
                state.Location(cls?.LocationId ?? 0)?.Name ?? "", (cls?.LocationId ?? 0).ToString(), state.Staff(cls?.StaffId ?? 0)?.Name ?? "", (cls?.StaffId ?? 0).ToString(), Inv(e.InvoiceId), null, null));
        }
        foreach (var h in customer.Memberships)
        {
            var membership = state.Membership(h.MembershipId);
            var items = (membership?.Items ?? new List<IncludedItem>()).Select(i => new
            {
                Item = i.Name,
                Type = i.ItemType,
                Discount = i.Discount ?? "",
                FromDate = Dates.DisplayDay(Dates.Day(h.StartDate)),
                ToDate = Dates.DisplayDay(Dates.Day(h.EndDate)),
                Quantity = i.Quantity,
                Used = 0,
                Available = i.Quantity,
            }).ToList();
            rows.Add(new Row(Dates.Day(h.StartDate), "membership", (membership?.Name ?? "Membership") + " - " + h.Status + " until " + Dates.DisplayDay(Dates.Day(h.EndDate)),
                h.Id.ToString(), h.MembershipId.ToString(), "", "", "", "", Inv(h.InvoiceId), null, items));
        }
        foreach (var p in customer.Packages)
        {
            var package = state.Package(p.PackageId);
            var items = p.Items.Select(i => new { ServiceName = i.Name, ItemType = i.ItemType, Quantity = i.Quantity, Used = i.Used, Available = i.Quantity - i.Used }).ToList();
            rows.Add(new Row(Dates.Day(p.PurchaseDate), "package", (package?.Name ?? "Package") + Who(p.MemberId) + " - valid until " + Dates.DisplayDay(Dates.Day(p.ExpiryDate)),
                p.Id.ToString(), p.PackageId.ToString(), "", "", "", "", Inv(p.InvoiceId), items, null));
        }
        foreach (var order in state.Data.Orders.Where(o => o.CustomerId == customer.Id))
            foreach (var m in order.Lines)
            {
                var type = ItemType(m);
                if (type == "product")
                    rows.Add(new Row(Dates.Moment(order.Date), "product", S(m, "ItemName") + " x" + Math.Max(1, I(m, "Quantity")) + (B(m, "IsPickUpfromStore") ? " (pick up in store)" : ""),
                        order.Id.ToString(), S(m, "ItemId"), "", "", "", "", Inv(order.InvoiceId), null, null));
                else if (type == "giftcard")
                    rows.Add(new Row(Dates.Moment(order.Date), "giftcard", S(m, "ItemName") + " for " + (S(m, "GiftCardToName") ?? customer.FirstName),
                        order.Id.ToString(), S(m, "ItemId"), "", "", "", "", Inv(order.InvoiceId), null, null));
            }
        return rows.OrderByDescending(r => r.Sort).ToList();
    }

    /// <summary>Booked appointments and class seats from now on, soonest first.</summary>
    public static List<(DateTime start, string name)> Upcoming(PortalState state, Customer customer, bool appointments, bool classes)
    {
        var list = new List<(DateTime, string)>();
        if (appointments)
            foreach (var a in state.Data.Appointments.Where(a => a.CustomerId == customer.Id && a.Status == "booked"))
            {
                var start = Dates.Day(a.Date) + Dates.Time(a.Time);
                if (start >= state.Now)
                    list.Add((start, (state.Service(a.ServiceId)?.Name ?? "Appointment") + (a.MemberId == 0 ? "" : " (" + state.PersonName(customer, a.MemberId) + ")")));
            }
        if (classes)
            foreach (var e in state.Data.ClassEnrollments.Where(e => e.CustomerId == customer.Id && e.Status == "enrolled" && !e.WaitList))
            {
                var cls = state.Class(e.ClassId);
                var session = cls?.Sessions.FirstOrDefault(s => s.Id == e.SessionId);
                if (session == null)
                    continue;
                var start = Dates.Day(session.Date) + Dates.Time(session.Time);
                if (start >= state.Now)
                    list.Add((start, cls.Name + (e.MemberId == 0 ? "" : " (" + state.PersonName(customer, e.MemberId) + ")")));
            }
        return list.OrderBy(x => x.Item1).ToList();
    }
}
