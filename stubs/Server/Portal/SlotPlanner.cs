// Part of the stand-in portal (stubs/Server): free appointment slots, computed from the staff's
// working hours and the location's opening hours, less booked appointments, time off, classes
// the staff teach and slots held in carts.
using StandInPortal.Data;

namespace StandInPortal.Portal;

/// <summary>
/// A slot is a start time at which a staff member who performs the service at the location is
/// working (inside both their hours and the location's), is not busy for the service's whole
/// length, and which is still in the future. Times are the business's local times.
/// </summary>
public class SlotPlanner
{
    readonly PortalState state;

    public SlotPlanner(PortalState state)
    {
        this.state = state;
    }

    public record Slot(DateTime Start, Staff Staff);

    /// <summary>Staff who perform the service and work at the location.</summary>
    public List<Staff> EligibleStaff(Service service, int locationId) => service.StaffIds
        .Select(state.Staff).Where(s => s != null && (locationId == 0 || s.LocationIds.Contains(locationId))).ToList();

    /// <summary>
    /// "", "0" or "-1" means any provider; otherwise the staff id.
    /// </summary>
    public static int StaffIdOf(string resourceId) => int.TryParse(resourceId, out var id) && id > 0 ? id : 0;

    /// <summary>The free slots of one day, one per start time (the first free staff member).</summary>
    public List<Slot> Day(Service service, int locationId, int staffId, DateTime day, int exceptAppointmentId = 0)
    {
        var location = state.Location(locationId) ?? service.LocationIds.Select(state.Location).FirstOrDefault(l => l != null);
        if (location == null)
            return new List<Slot>();
        var slots = new List<Slot>();
        foreach (var staff in EligibleStaff(service, location.Id).Where(s => staffId == 0 || s.Id == staffId))
        {
            foreach (var (from, to) in Windows(staff, location, day))
            {
                for (var t = from; t + TimeSpan.FromMinutes(service.Duration) <= to; t += TimeSpan.FromMinutes(Math.Max(5, service.SlotInterval)))
                {
                    var start = day.Date + t;
                    if (IsFree(staff, start, service.Duration, exceptAppointmentId))
                        slots.Add(new Slot(start, staff));
                }
            }
        }
        return slots.GroupBy(s => s.Start).Select(g => g.First()).OrderBy(s => s.Start).ToList();
    }

    /// <summary>The days from first to last (inclusive) with no free slot.</summary>
    public List<DateTime> DaysWithoutSlots(Service service, int locationId, int staffId, DateTime first, DateTime last)
    {
        var days = new List<DateTime>();
        for (var day = first.Date; day <= last.Date && days.Count < 400; day = day.AddDays(1))
            if (Day(service, locationId, staffId, day).Count == 0)
                days.Add(day);
        return days;
    }

    /// <summary>
    /// Whether a booking of that length may start then with that staff member at that location.
    /// </summary>
    public bool CanBook(Service service, int locationId, Staff staff, DateTime start, int exceptAppointmentId = 0)
    {
        var location = state.Location(locationId);
        if (location == null || staff == null || !EligibleStaff(service, locationId).Contains(staff))
            return false;
        var t = start.TimeOfDay;
        return Windows(staff, location, start.Date).Any(w => t >= w.from && t + TimeSpan.FromMinutes(service.Duration) <= w.to)
            && IsFree(staff, start, service.Duration, exceptAppointmentId);
    }

    /// <summary>The first staff member free for the service then, or null.</summary>
    public Staff FreeStaff(Service service, int locationId, DateTime start, int exceptAppointmentId = 0) =>
        EligibleStaff(service, locationId).FirstOrDefault(s => CanBook(service, locationId, s, start, exceptAppointmentId));

    /// <summary>Where the staff member's hours and the location's hours overlap that day.</summary>
    public static List<(TimeSpan from, TimeSpan to)> Windows(Staff staff, Location location, DateTime day)
    {
        var key = Dates.DayKey(day);
        var result = new List<(TimeSpan, TimeSpan)>();
        if (staff.Hours.TryGetValue(key, out var staffHours) && location.Hours.TryGetValue(key, out var openHours)
            && Dates.TryWindow(staffHours, out var sFrom, out var sTo) && Dates.TryWindow(openHours, out var lFrom, out var lTo))
        {
            var from = sFrom > lFrom ? sFrom : lFrom;
            var to = sTo < lTo ? sTo : lTo;
            if (to > from)
                result.Add((from, to));
        }
        return result;
    }

    bool IsFree(Staff staff, DateTime start, int minutes, int exceptAppointmentId)
    {
        if (start <= state.Now)
            return false;
        var end = start.AddMinutes(minutes);
        return !Busy(staff, start.Date, exceptAppointmentId).Any(b => b.from < end && start < b.to);
    }

    /// <summary>The times that day at which the staff member is taken.</summary>
    List<(DateTime from, DateTime to)> Busy(Staff staff, DateTime day, int exceptAppointmentId)
    {
        var busy = new List<(DateTime, DateTime)>();
        foreach (var a in state.Data.Appointments)
        {
            if (a.StaffId != staff.Id || a.Id == exceptAppointmentId || a.Status != "booked" || Dates.Day(a.Date) != day.Date)
                continue;
            var from = day.Date + Dates.Time(a.Time);
            busy.Add((from, from.AddMinutes(Math.Max(1, a.Duration))));
        }
        foreach (var off in staff.TimeOff.Where(o => Dates.Day(o.Date) == day.Date))
        {
            if (string.IsNullOrEmpty(off.From))
                busy.Add((day.Date, day.Date.AddDays(1)));
            else
                busy.Add((day.Date + Dates.Time(off.From), day.Date + Dates.Time(off.To)));
        }
        foreach (var c in state.Data.Classes.Where(c => c.StaffId == staff.Id))
            foreach (var s in c.Sessions.Where(s => Dates.Day(s.Date) == day.Date))
            {
                var from = day.Date + Dates.Time(s.Time);
                busy.Add((from, from.AddMinutes(Math.Max(1, s.Duration))));
            }
        foreach (var line in state.Data.Carts)
        {
            var m = line.Model;
            if ((string)m["ItemType"] != "appointments" || (bool?)m["IsAddOn"] == true || StaffIdOf((string)m["ResourceId"]) != staff.Id)
                continue;
            if (!Dates.TryMoment((string)m["APISlotName"] ?? (string)m["Slot"], out var from) || from.Date != day.Date)
                continue;
            var service = state.Service((int?)m["ItemId"] ?? 0);
            busy.Add((from, from.AddMinutes(service?.Duration ?? 30)));
        }
        return busy;
    }
}
