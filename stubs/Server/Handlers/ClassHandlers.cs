// Part of the stand-in portal (stubs/Server): classes with their sessions, seats and wait lists,
// payment options, add-ons and the packages that can pay for them.
using System.Globalization;
using StandInPortal.Data;
using StandInPortal.Portal;

namespace StandInPortal.Handlers;

/// <summary>
/// Class reads. Seats are counted from the enrollments: a session is full when its seats are
/// taken, and a class booked as a whole series is full when any coming session is.
/// </summary>
public static class ClassHandlers
{
    public static void Register(Dispatcher d)
    {
        d.Add("getClassList", ClassList);
        d.Add("getClassSessionList", Sessions);
        d.Add("getClassPaymentOptions", PaymentOptions);
        d.Add("getClassAddOns", AddOns);
        d.Add("getClassPackageListByCustomerId", Packages);
        d.Add("getClassType", r =>
        {
            _ = r.Customer;
            return r.Data.ClassCategories.Select(c => new { c.Id, c.Name }).ToList();
        });
    }

    static ClassItem ClassOf(PortalRequest r) => r.State.Class(r.Int("classId")) ?? throw new PortalError(404, "Unknown class " + r.Str("classId") + ".");

    static List<ClassSession> Coming(PortalState state, ClassItem c) => c.Sessions
        .Where(s => Dates.Day(s.Date) + Dates.Time(s.Time) > state.Now).OrderBy(s => Dates.Day(s.Date) + Dates.Time(s.Time)).ToList();

    public static int Taken(PortalState state, ClassItem c, int sessionId, bool waitList) => state.Data.ClassEnrollments
        .Count(e => e.ClassId == c.Id && e.SessionId == sessionId && e.Status == "enrolled" && e.WaitList == waitList);

    /// <summary>Seats left: in the fullest coming session.</summary>
    static int SeatsLeft(PortalState state, ClassItem c, List<ClassSession> coming) => coming.Count == 0 ? 0 : coming.Min(s => c.Seats - Taken(state, c, s.Id, false));

    /// <summary>The classes grouped by category (ClassGroupModel), or the one asked for by classId.</summary>
    static object ClassList(PortalRequest r)
    {
        var customer = r.Customer;
        var only = r.Int("classId");
        return r.Data.ClassCategories.Select(cat => new
        {
            GroupId = cat.Id,
            GroupName = cat.Name,
            Expanded = false,
            Items = r.Data.Classes.Where(c => c.CategoryId == cat.Id && (only == 0 || c.Id == only)).Select(c => Item(r, c)).ToList(),
        }).Where(g => g.Items.Count > 0).Select(g => new { g.GroupId, g.GroupName, g.Expanded, GroupCount = g.Items.Count, g.Items }).ToList();
    }

    /// <summary>A class (ClassItemModel).</summary>
    static object Item(PortalRequest r, ClassItem c)
    {
        var state = r.State;
        var coming = Coming(state, c);
        var left = Math.Max(0, SeatsLeft(state, c, coming));
        var waitTaken = coming.Count == 0 ? 0 : coming.Max(s => Taken(state, c, s.Id, true));
        var waitLeft = c.WaitList ? Math.Max(0, c.WaitListLimit - waitTaken) : 0;
        var full = left == 0;
        var staff = state.Staff(c.StaffId);
        var location = state.Location(c.LocationId);
        var first = coming.FirstOrDefault();
        var hasDiscount = c.DiscountedPrice > 0 && c.DiscountedPrice < c.Price;
        var requirement = c.SignupRequirementId switch { 3 => "Pick one session", 4 => "Pick your sessions", _ => "Whole series" };
        return new
        {
            c.Id,
            c.Name,
            CategoryName = state.Data.ClassCategories.FirstOrDefault(x => x.Id == c.CategoryId)?.Name,
            c.Description,
            Image = r.Abs(c.Image),
            ImageIsVisible = !string.IsNullOrEmpty(c.Image),
            FileUrl = "",
            Price = (decimal)c.Price,
            DiscountedPrice = (decimal)(hasDiscount ? c.DiscountedPrice : 0),
            IsDiscountAmount = hasDiscount,
            PriceRange = "",
            _isPrice = true,
            _isPriceRange = false,
            Sessions = string.Join(",", coming.Select(s => s.Id)),
            SessionDates = string.Join("<br/>", coming.Select(s => Dates.Display(Dates.Day(s.Date) + Dates.Time(s.Time)))),
            c.SignupRequirementId,
            ClassSignupRequirementType = requirement,
            ResourceName = staff?.Name ?? "",
            LocationName = location?.Name ?? "",
            AvailableSeats = left,
            NoOfSeatsCanbePurchased = c.MaxPerBooking,
            IsClassFull = full,
            IsClassNotFull = !full,
            WaitListRequirement = c.WaitList,
            c.WaitListLimit,
            AvailableWaitListSeats = waitLeft,
            PaymentOptionType = c.PaymentOptions.Count > 0 ? 1 : 0,
            c.AllowMemberRegistration,
            Forms = c.FormIds.Count > 0 ? r.Abs("/forms/" + c.FormIds[0]) : "",
            AccessCode = c.AccessCode ?? "",
            MembershipAccessItems = c.MembershipIds.Count == 0 ? null : c.MembershipIds.Select(id => new { memberShipItemId = id }).ToList(),
            MembershipMsg = c.MembershipIds.Count == 0 ? "" : "Members only: " + string.Join(", ", c.MembershipIds.Select(id => state.Membership(id)?.Name)),
            EventDateLabel = first == null ? "No coming sessions" : Dates.Day(first.Date).ToString("ddd, MMM dd yyyy", CultureInfo.InvariantCulture) + (coming.Count > 1 ? " (+" + (coming.Count - 1) + " more)" : ""),
            EventTimeLabel = first == null ? "" : Dates.Clock12(Dates.Time(first.Time)) + " - " + Dates.Clock12(Dates.Time(first.Time) + TimeSpan.FromMinutes(first.Duration)),
            EventSpaceLabel = left + " of " + c.Seats + " seats left",
            EventStaffLabel = staff?.Name ?? "",
            EventWaitListLabel = c.WaitList ? waitLeft + " wait list places left" : "",
            EventAgeLabel = c.AgeLabel ?? "",
            EventMartialLabel = "",
            IsBookEnabled = coming.Count > 0 && (!full || waitLeft > 0),
            BookButtonName = coming.Count == 0 ? "CLOSED" : !full ? "BOOK" : waitLeft > 0 ? "JOIN WAIT LIST" : "FULL",
            IsSelected = false,
            IsGrantAccess = false,
        };
    }

    /// <summary>The coming sessions (ClassSessionModel); the customer's own seats are marked.</summary>
    static object Sessions(PortalRequest r)
    {
        var customer = r.Customer;
        var c = ClassOf(r);
        var state = r.State;
        return Coming(state, c).Select((s, i) =>
        {
            var left = c.Seats - Taken(state, c, s.Id, false);
            var mine = state.Data.ClassEnrollments.Any(e => e.CustomerId == customer.Id && e.MemberId == 0 && e.ClassId == c.Id && e.SessionId == s.Id && e.Status == "enrolled");
            var status = mine ? "Enrolled" : left <= 0 ? "Full" : "";
            var start = Dates.Day(s.Date) + Dates.Time(s.Time);
            return new
            {
                s.Id,
                Name = c.Name + " - Session " + (i + 1),
                LocationName = state.Location(c.LocationId)?.Name ?? "",
                SlotDate = start.ToString("ddd, MMM dd yyyy", CultureInfo.InvariantCulture),
                SlotTime = Dates.Clock12(start.TimeOfDay) + " - " + Dates.Clock12(start.AddMinutes(s.Duration).TimeOfDay),
                ResouceName = state.Staff(c.StaffId)?.Name ?? "",
                Slots = c.Seats,
                AvailableSlots = Math.Max(0, left),
                EnrollmentStatus = status,
                IsenrollmentStatus = status.Length == 0,
                IsenrollmentStatusDisabled = status.Length > 0,
                IsSelected = false,
            };
        }).ToList();
    }

    static object PaymentOptions(PortalRequest r)
    {
        _ = r.Customer;
        return ClassOf(r).PaymentOptions.Select(o => new
        {
            Id = o.Id.ToString(CultureInfo.InvariantCulture),
            Name = o.Title,
            PaymentType = o.PaymentType ?? o.Title,
            Amount = (decimal)o.Amount,
            ShowFullAmount = !o.Installment,
            IsInstallment = o.Installment,
            InstallmentAmount = (decimal)o.InstallmentAmount,
            o.NoOfInstallments,
            Selected = false,
        }).ToList();
    }

    static object AddOns(PortalRequest r)
    {
        _ = r.Customer;
        return ClassOf(r).AddOns.Select(a => new
        {
            a.Id,
            AddOnType = a.Type,
            AddOnItemId = a.ItemId,
            AddOnName = a.Name,
            AddOnPrice = a.Price,
            InventoryId = 0,
            Options = (object)null,
            IsSelected = false,
        }).ToList();
    }

    /// <summary>The customer's packages that can pay for the class (ClassPackagesModel).</summary>
    static object Packages(PortalRequest r)
    {
        var customer = r.Customer;
        return Views.Redeemable(r.State, customer, "class", r.Int("serviceId")).Select(x => new
        {
            PackageName = x.package?.Name ?? "Package",
            QuantityTotal = x.item.Quantity,
            Booked = x.item.Used,
            Available = x.item.Quantity - x.item.Used,
            PackageEnrollmentId = x.held.Id,
            PackageItemId = x.item.Id,
        }).ToList();
    }
}
