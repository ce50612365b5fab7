// Part of the stand-in portal (stubs/Server): time zones, free slots and unavailable days of the
// appointment calendar, and the check of a picked slot.
using StandInPortal.Data;
using StandInPortal.Portal;

namespace StandInPortal.Handlers;

/// <summary>
/// Slot requests. Slots are the business's local times (the customer time zone and DST
/// parameters are accepted and not used); SlotName is the time as "hh:mm tt" and ActualSlot
/// as "HH:mm", which the app sends back as lastSlot and in requestedSlot.
/// </summary>
public static class SlotHandlers
{
    public static void Register(Dispatcher d)
    {
        d.Add("getCustomersViewAvailabiltiyCalenderTimeZone", r =>
        {
            _ = r.Customer;
            return new[] { new { TimezoneView = r.State.Business.TimezoneView ?? "provider", SpTimezoneId = r.State.Business.SpTimezoneId } };
        });
        d.Add("getAppointmentTimeZonesList", r =>
        {
            _ = r.Customer;
            return r.State.Business.TimeZones.Select((z, i) => new { z.Id, z.TimeZone, z.GmtTime, z.DayLightSaving, orderBy = i + 1 }).ToList();
        });
        d.Add("getAppointmentSlotListWith10Slots", r => Days(r, 10));
        d.Add("getAppointmentSlotListNew", r => Days(r, int.MaxValue));
        d.Add("getAppointmentUnAvailableSlots", r => Unavailable(r).Select(Dates.Iso).ToList());
        d.Add("getResourceUnavailableList", r => Unavailable(r).Select(day => new { Date = day }).ToList());
        d.Add("checkSelectedSlot", Check);
        d.Add("getAppointmentSlotList", OldSlotList);
    }

    static Service ServiceOf(PortalRequest r) => r.State.Service(r.Int("serviceId")) ?? throw new PortalError(404, "Unknown service " + r.Str("serviceId") + ".");

    static (DateTime first, DateTime last) Range(PortalRequest r)
    {
        var first = Dates.TryDay(r.Str("startDate"), out var s) ? s : r.State.Today;
        var last = Dates.TryDay(r.Str("endDate"), out var e) && e >= first ? e : first;
        if ((last - first).TotalDays > 62)
            last = first.AddDays(62);
        return (first, last);
    }

    static object SlotItem(SlotPlanner.Slot s) => new
    {
        DisplaySlotName = Dates.Clock12(s.Start.TimeOfDay),
        SlotName = Dates.Clock12(s.Start.TimeOfDay),
        ActualSlot = Dates.Hhmm(s.Start.TimeOfDay),
        ResourceId = s.Staff.Id.ToString(),
        ResourceName = s.Staff.Name,
    };

    /// <summary>
    /// AppointmentSlotModelNew per day from startDate to endDate: the free slots after lastSlot
    /// (at most "take" of them), split also into morning, afternoon and evening, and the days of
    /// the calendar's months that have no slot at all.
    /// </summary>
    static object Days(PortalRequest r, int take)
    {
        _ = r.Customer;
        var service = ServiceOf(r);
        var location = r.Int("locationId");
        var staff = SlotPlanner.StaffIdOf(r.Str("resourceId"));
        var planner = new SlotPlanner(r.State);
        var (first, last) = Range(r);
        var after = Dates.TryTime(r.Str("lastSlot"), out var t) ? t : TimeSpan.MinValue;
        var special = Special(r, planner, service, location, staff, first);
        var days = new List<object>();
        for (var day = first; day <= last; day = day.AddDays(1))
        {
            var slots = planner.Day(service, location, staff, day).Where(s => s.Start.TimeOfDay > after).Take(take).ToList();
            object Part(Func<TimeSpan, bool> keep) => slots.Where(s => keep(s.Start.TimeOfDay))
                .Select(s => new { SlotName = Dates.Clock12(s.Start.TimeOfDay), DisplaySlotName = Dates.Clock12(s.Start.TimeOfDay) }).ToList();
            days.Add(new
            {
                date = Dates.Iso(day),
                DateSlotModelList = slots.Select(SlotItem).ToList(),
                SpecialModelList = special,
                MorningSlotModelList = Part(x => x < TimeSpan.FromHours(12)),
                AfternoonSlotModelList = Part(x => x >= TimeSpan.FromHours(12) && x < TimeSpan.FromHours(17)),
                EveningSlotModelList = Part(x => x >= TimeSpan.FromHours(17)),
            });
        }
        return days;
    }

    /// <summary>Days without slots from today (or the month's first day) to the end of the next month.</summary>
    static List<object> Special(PortalRequest r, SlotPlanner planner, Service service, int location, int staff, DateTime around)
    {
        var from = new DateTime(around.Year, around.Month, 1);
        if (from < r.State.Today)
            from = r.State.Today;
        var to = new DateTime(around.Year, around.Month, 1).AddMonths(2).AddDays(-1);
        return planner.DaysWithoutSlots(service, location, staff, from, to).Select(day => (object)new { Date = day }).ToList();
    }

    static List<DateTime> Unavailable(PortalRequest r)
    {
        _ = r.Customer;
        var (first, last) = Range(r);
        if (last == first)
            last = first.AddMonths(1).AddDays(-1);
        return new SlotPlanner(r.State).DaysWithoutSlots(ServiceOf(r), r.Int("locationId"), SlotPlanner.StaffIdOf(r.Str("resourceId")), first, last);
    }

    /// <summary>"success" when the slot ("yyyy-MM-dd HH:mm") is still free, else why not.</summary>
    static object Check(PortalRequest r)
    {
        _ = r.Customer;
        var service = ServiceOf(r);
        if (!Dates.TryMoment(r.Str("requestedSlot"), out var start))
            return "The selected slot could not be read.";
        var planner = new SlotPlanner(r.State);
        var location = r.Int("locationId");
        var staffId = SlotPlanner.StaffIdOf(r.Str("resourceId"));
        var free = staffId != 0 ? planner.CanBook(service, location, r.State.Staff(staffId), start) : planner.FreeStaff(service, location, start) != null;
        return free ? "success" : "The selected slot " + Dates.Display(start) + " is no longer available. Please choose another slot.";
    }

    /// <summary>The older single-day list (AppointmentSlotItemModel), "Not Available" when empty.</summary>
    static object OldSlotList(PortalRequest r)
    {
        _ = r.Customer;
        var service = ServiceOf(r);
        var day = Dates.TryDay(r.Str("startDate"), out var d) ? d : r.State.Today;
        var slots = new SlotPlanner(r.State).Day(service, r.Int("locationId"), SlotPlanner.StaffIdOf(r.Str("resourceId")), day);
        if (slots.Count == 0)
            return new[] { new { Slot = "Not Available", ResourceId = "", IsEnabled = false, Width = 0.0 } };
        return slots.Select(s => new { Slot = Dates.CartSlot(s.Start), ResourceId = s.Staff.Id.ToString(), IsEnabled = true, Width = 0.0 }).ToList();
    }
}
