// Part of the stand-in portal (stubs/Server): what the customer bought and booked: the purchases
// list, penalties, cancelling and rescheduling appointments, and the older direct-booking calls.
using System.Globalization;
using StandInPortal.Data;
using StandInPortal.Portal;

namespace StandInPortal.Handlers;

/// <summary>
/// The customer's bookings. A change less than PenaltyFreeHours before the appointment costs a
/// penalty, which becomes an unpaid invoice.
/// </summary>
public static class MyBookingsHandlers
{
    public static void Register(Dispatcher d)
    {
        d.Add("getCustomerPurchaseslList", PurchaseList);
        d.Add("getAppointmentPenalityDetails", r =>
        {
            var a = Own(r);
            var penalty = Penalty(r.State, a, (r.Str("type") ?? "cancel").ToLowerInvariant());
            return penalty > 0 ? penalty.ToString("0.00", CultureInfo.InvariantCulture) : "";
        });
        d.Add("cancelAppointment", Cancel);
        d.Add("rescheduleAppointment", Reschedule);
        d.Add("scheduleAppointmentPOST", r => Schedule(r, true));
        d.Add("scheduleAppointmentWithNoSlotPOST", r => Schedule(r, false));
        d.Add("getCustomerAppointments", r => Appointments(r, a => a.Status != "cancelled"));
        d.Add("getUpcomingAppointments", r => Appointments(r, a => a.Status == "booked" && Start(a) >= r.State.Now));
        d.Add("getHistoryAppointments", r => Appointments(r, a => a.Status == "completed" || (a.Status == "booked" && Start(a) < r.State.Now) || a.Status == "cancelled"));
        d.Add("getCustomerAppointmentPurchaseHistory", r => Appointments(r, a => true));
    }

    static DateTime Start(Appointment a) => Dates.Day(a.Date) + Dates.Time(a.Time);

    /// <summary>The customer's appointment named by appointmentId.</summary>
    static Appointment Own(PortalRequest r)
    {
        var c = r.Customer;
        return r.Data.Appointments.FirstOrDefault(a => a.Id == r.Int("appointmentId") && a.CustomerId == c.Id)
            ?? throw new PortalError(404, "Appointment " + r.Str("appointmentId") + " is not one of the customer's.");
    }

    /// <summary>
    /// A page of the purchases (CustomerPurchasesModel), filtered by searchItemType (a module
    /// type, "" for all) and searchName; PurchaseCount is the total over all pages.
    /// </summary>
    static object PurchaseList(PortalRequest r)
    {
        var c = r.Customer;
        var type = (r.Str("searchItemType") ?? "").Trim();
        var search = (r.Str("searchName") ?? "").Trim();
        var rows = Purchases.Rows(r.State, c)
            .Where(x => (type.Length == 0 || type.Equals("all", StringComparison.OrdinalIgnoreCase) || string.Equals(x.ItemType, type, StringComparison.OrdinalIgnoreCase) || string.Equals(x.ItemType + "s", type, StringComparison.OrdinalIgnoreCase))
                && (search.Length == 0 || x.ItemName.Contains(search, StringComparison.OrdinalIgnoreCase)))
            .ToList();
        var limit = Math.Max(1, r.Int("limit", 10));
        var page = Math.Max(1, r.Int("page", 1));
        return rows.Skip((page - 1) * limit).Take(limit).Select(x => new
        {
            PurchaseCount = rows.Count.ToString(CultureInfo.InvariantCulture),
            x.ItemType,
            x.ItemName,
            x.EnrollmentId,
            x.ItemId,
            x.Location,
            x.LocationId,
            x.StaffResource,
            x.ResourceId,
            x.InvoiceId,
            MyPurchasesPackageItemsList = x.PackageItems,
            MembershipItemsList = x.MembershipItems,
            Expand = false,
            Showpopup = false,
        }).ToList();
    }

    /// <summary>What changing the appointment now costs: 0 early enough or for an unscheduled one.</summary>
    static double Penalty(PortalState state, Appointment a, string type)
    {
        if (a.Status != "booked")
            return 0;
        var hoursLeft = (Start(a) - state.Now).TotalHours;
        if (hoursLeft >= state.Business.PenaltyFreeHours)
            return 0;
        var price = state.Service(a.ServiceId)?.Price ?? a.Price;
        return Math.Round(type == "reschedule" ? state.Business.ReschedulePenalty : price * state.Business.CancelPenaltyPercent / 100, 2);
    }

    static void ChargePenalty(PortalRequest r, Customer c, Appointment a, double penalty, string what)
    {
        if (penalty <= 0)
            return;
        c.Invoices.Add(new Invoice
        {
            Id = r.State.NextId(),
            Number = r.State.NextInvoiceNumber(),
            Date = Dates.IsoMoment(r.State.Now),
            Amount = penalty,
            Status = "Unpaid",
            Items = what + " penalty: " + (r.State.Service(a.ServiceId)?.Name ?? "appointment") + " " + Dates.Display(Start(a)),
        });
    }

    static void Mail(PortalRequest r, Customer c, string subject, string text) => c.EmailLog.Add(new EmailLogEntry
    {
        Id = r.State.NextId(),
        Type = "Email",
        Subject = subject,
        From = r.State.Business.Email,
        To = c.Email,
        Date = Dates.IsoMoment(r.State.Now),
        Status = "Delivered",
        Content = "<p>" + System.Net.WebUtility.HtmlEncode(text) + "</p>",
    });

    /// <summary>"success" once cancelled; the slot is free again and a late penalty is invoiced.</summary>
    static object Cancel(PortalRequest r)
    {
        var c = r.Customer;
        var a = Own(r);
        if (a.Status == "cancelled")
            return "This appointment is already cancelled.";
        if (a.Status == "booked" && Start(a) < r.State.Now)
            return "A past appointment cannot be cancelled.";
        if (a.Status == "completed")
            return "A completed appointment cannot be cancelled.";
        var penalty = Penalty(r.State, a, "cancel");
        var when = a.Status == "booked" ? Dates.Display(Start(a)) : "not scheduled";
        a.Status = "cancelled";
        if (a.PackageEnrollmentId != 0)
        {
            var item = c.Packages.FirstOrDefault(p => p.Id == a.PackageEnrollmentId)?.Items.FirstOrDefault(i => i.ItemType == "service" && i.ItemId == a.ServiceId && i.Used > 0);
            if (item != null)
                item.Used--;
        }
        ChargePenalty(r, c, a, penalty, "Cancellation");
        Mail(r, c, "Appointment cancelled", (r.State.Service(a.ServiceId)?.Name ?? "Appointment") + " on " + when + " has been cancelled." + (penalty > 0 ? " A cancellation penalty of " + Views.Money(penalty) + " applies." : ""));
        return "success";
    }

    /// <summary>"success" once moved to slotDate + slotTime with the same provider (or any free one).</summary>
    static object Reschedule(PortalRequest r)
    {
        var c = r.Customer;
        var a = Own(r);
        if (a.Status != "booked" && a.Status != "unscheduled")
            return "This appointment cannot be rescheduled.";
        if (!Dates.TryDay(r.Str("slotDate"), out var day) || !Dates.TryTime(r.Str("slotTime"), out var time))
            return "The new slot could not be read.";
        var service = r.State.Service(a.ServiceId);
        var start = day + time;
        var planner = new SlotPlanner(r.State);
        var staff = a.StaffId != 0 ? r.State.Staff(a.StaffId) : planner.FreeStaff(service, a.LocationId, start, a.Id);
        if (service == null || staff == null || !planner.CanBook(service, a.LocationId, staff, start, a.Id))
            return "The selected slot is not available.";
        var penalty = Penalty(r.State, a, "reschedule");
        ChargePenalty(r, c, a, penalty, "Reschedule");
        var before = a.Status == "booked" ? Dates.Display(Start(a)) : "not scheduled";
        a.StaffId = staff.Id;
        a.Date = Dates.Iso(day);
        a.Time = Dates.Hhmm(time);
        a.Status = "booked";
        Mail(r, c, "Appointment rescheduled", service.Name + " moved from " + before + " to " + Dates.Display(start) + " with " + staff.Name + ".");
        return "success";
    }

    /// <summary>
    /// The older direct booking (no cart): books at once and invoices it unpaid. Answers the
    /// booked appointments, or none when the slot is taken.
    /// </summary>
    static object Schedule(PortalRequest r, bool withSlot)
    {
        var c = r.Customer;
        var service = r.State.Service(r.Int("serviceId")) ?? throw new PortalError(404, "Unknown service " + r.Str("serviceId") + ".");
        var location = r.Int("locationId") != 0 ? r.Int("locationId") : service.LocationIds.FirstOrDefault();
        var planner = new SlotPlanner(r.State);
        var created = new List<Appointment>();
        if (withSlot)
        {
            if (!Dates.TryDay(r.Str("appointmentDate"), out var day) || !Dates.TryTime(r.Str("appointmentTime"), out var time))
                throw new PortalError(400, "appointmentDate and appointmentTime are required.");
            var start = day + time;
            var staffId = SlotPlanner.StaffIdOf(r.Str("providerId"));
            var staff = staffId != 0 ? r.State.Staff(staffId) : planner.FreeStaff(service, location, start);
            if (staff == null || !planner.CanBook(service, location, staff, start))
                return created;
            created.Add(new Appointment { Id = r.State.NextId(), CustomerId = c.Id, ServiceId = service.Id, LocationId = location, StaffId = staff.Id, Date = Dates.Iso(day), Time = Dates.Hhmm(time), Duration = service.Duration, Status = "booked", Price = service.Price, AdditionalPersons = Math.Max(0, r.Int("noofPersons") - 1) });
        }
        else
        {
            for (var i = 0; i < Math.Max(1, r.Int("purchaseNumber", 1)); i++)
                created.Add(new Appointment { Id = r.State.NextId(), CustomerId = c.Id, ServiceId = service.Id, LocationId = location, StaffId = SlotPlanner.StaffIdOf(r.Str("providerId")), Duration = service.Duration, Status = "unscheduled", Price = service.Price });
        }
        var invoice = new Invoice { Id = r.State.NextId(), Number = r.State.NextInvoiceNumber(), Date = Dates.IsoMoment(r.State.Now), Amount = service.Price * created.Count, Status = service.Price > 0 ? "Unpaid" : "Paid", Items = service.Name + (created.Count > 1 ? " x" + created.Count : "") };
        c.Invoices.Add(invoice);
        foreach (var a in created)
        {
            a.InvoiceId = invoice.Id;
            r.Data.Appointments.Add(a);
        }
        return created.Select(a => AppointmentRow(r, a)).ToList();
    }

    static object AppointmentRow(PortalRequest r, Appointment a) => new
    {
        AppointmentId = a.Id,
        ServiceId = a.ServiceId,
        ServiceName = r.State.Service(a.ServiceId)?.Name,
        LocationName = r.State.Location(a.LocationId)?.Name,
        ProviderName = r.State.Staff(a.StaffId)?.Name,
        Date = a.Date,
        Time = a.Time,
        a.Duration,
        a.Status,
        a.MemberId,
    };

    static object Appointments(PortalRequest r, Func<Appointment, bool> keep)
    {
        var c = r.Customer;
        return r.Data.Appointments.Where(a => a.CustomerId == c.Id && keep(a)).OrderBy(a => a.Date).ThenBy(a => a.Time).Select(a => AppointmentRow(r, a)).ToList();
    }
}
