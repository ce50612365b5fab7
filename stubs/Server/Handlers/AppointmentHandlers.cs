// Part of the stand-in portal (stubs/Server): the appointment catalogue as the booking pages
// walk through it: services, locations, providers, add-ons, persons, packages, payment options.
using System.Globalization;
using StandInPortal.Data;
using StandInPortal.Portal;

namespace StandInPortal.Handlers;

/// <summary>
/// Appointment booking reads. Lists are filtered by the ids asked for (serviceId, locationId,
/// categoryId, productId).
/// </summary>
public static class AppointmentHandlers
{
    public static void Register(Dispatcher d)
    {
        d.Add("getAppointmentList", AppointmentList);
        d.Add("getAppointmentCategoryList", r =>
        {
            _ = r.Customer;
            var category = r.Int("categoryId");
            return r.Data.Services.Where(s => category == 0 || s.CategoryId == category).Select(s => Views.ServiceItem(r, s)).ToList();
        });
        d.Add("getAppointmentServiceList", r =>
        {
            _ = r.Customer;
            var id = r.Int("serviceId");
            return r.Data.Services.Where(s => id == 0 || s.Id == id).Select(s => Views.ServiceItem(r, s)).ToList();
        });
        d.Add("getMembershipByCustomerId", r => r.State.ActiveMemberships(r.Customer).Where(h => h.MemberIds.Contains(0) || h.MemberIds.Count == 0)
            .Select(h => new { h.MembershipId }).ToList());
        d.Add("getAppointmentLocationList", Locations);
        d.Add("getAppointmentProviderList", Providers);
        d.Add("getAppointmentProviderGroupList", ProviderGroups);
        d.Add("getMaxAllowedPersonsList", MaxPersons);
        d.Add("getAppointmentAddOnList", AddOns);
        d.Add("getAppointmentProductOptionsList", ProductOptions);
        d.Add("getAppointmentPackagesList", Packages);
        d.Add("getAppointmentPaymentOptions", PaymentOptions);
    }

    static Service ServiceOf(PortalRequest r) => r.State.Service(r.Int("serviceId")) ?? throw new PortalError(404, "Unknown service " + r.Str("serviceId") + ".");

    /// <summary>
    /// The services grouped by category (AppointmentGroupModel), only those offered at the
    /// location when one is asked for.
    /// </summary>
    static object AppointmentList(PortalRequest r)
    {
        _ = r.Customer;
        var location = r.Int("locationId");
        return r.Data.ServiceCategories.Select(cat => new
        {
            GroupId = cat.Id,
            GroupName = cat.Name,
            Image = r.Abs(cat.Image),
            Expanded = false,
            Items = r.Data.Services.Where(s => s.CategoryId == cat.Id && (location == 0 || s.LocationIds.Contains(location))).Select(s => Views.ServiceItem(r, s)).ToList(),
        }).Where(g => g.Items.Count > 0).Select(g => new { g.GroupId, g.GroupName, g.Image, g.Expanded, FoodCount = g.Items.Count, g.Items }).ToList();
    }

    static object Locations(PortalRequest r)
    {
        _ = r.Customer;
        var service = ServiceOf(r);
        return service.LocationIds.Select(r.State.Location).Where(l => l != null).Select(l => new
        {
            Id = l.Id.ToString(CultureInfo.InvariantCulture),
            l.Name,
            l.TimeZoneId,
            DistanceFromUser = 0.0,
            IsSelected = false,
        }).ToList();
    }

    /// <summary>
    /// The staff who perform the service at the location; "Any available provider" (Id "0")
    /// first when there are several.
    /// </summary>
    static object Providers(PortalRequest r)
    {
        _ = r.Customer;
        var service = ServiceOf(r);
        var staff = new SlotPlanner(r.State).EligibleStaff(service, r.Int("locationId"));
        var label = "Select/Search " + (service.ResourceDisplayName ?? "Provider");
        var list = staff.Select(s => new
        {
            Id = s.Id.ToString(CultureInfo.InvariantCulture),
            ServiceProviderName = s.Name,
            DisplayName = label,
            s.Description,
            Image = r.Abs(s.Image),
            _isVisible = true,
            IsSelected = false,
        }).ToList();
        if (list.Count > 1)
            list.Insert(0, new { Id = "0", ServiceProviderName = "Any available provider", DisplayName = label, Description = "The first provider free at the time you pick.", Image = (string)null, _isVisible = true, IsSelected = false });
        return list;
    }

    /// <summary>One group per provider, for the new booking process (GroupId is the staff id).</summary>
    static object ProviderGroups(PortalRequest r)
    {
        _ = r.Customer;
        var service = ServiceOf(r);
        return new SlotPlanner(r.State).EligibleStaff(service, r.Int("locationId"))
            .Select(s => new { GroupId = s.Id, GroupName = s.Name, DisplayName = "Select/Search " + (service.ResourceDisplayName ?? "Provider") }).ToList();
    }

    static object MaxPersons(PortalRequest r)
    {
        _ = r.Customer;
        var service = ServiceOf(r);
        return new[]
        {
            new
            {
                AdditionalPersonsAllowed = service.MaxAdditionalPersons > 0,
                MaxPersonsAllowed = service.MaxAdditionalPersons,
                AdditionalCustomerOnlineText = service.AdditionalPersonText ?? "How many additional persons will join you?",
            },
        };
    }

    static object AddOns(PortalRequest r)
    {
        _ = r.Customer;
        var service = ServiceOf(r);
        return service.AddOns.Select(a => new
        {
            Id = a.Id.ToString(CultureInfo.InvariantCulture),
            AddonType = a.Type,
            AddonItemId = a.ItemId.ToString(CultureInfo.InvariantCulture),
            AddonName = a.Name,
            AddonPrice = a.Price,
            Image = r.Abs(a.Type == "product" ? r.State.Product(a.ItemId)?.Images.FirstOrDefault() : r.State.Service(a.ItemId)?.Image),
            Duration = (double)a.Duration,
            DurationVisible = a.Duration > 0,
            IsSelected = false,
            Quantity = (string)null,
        }).ToList();
    }

    /// <summary>
    /// A product add-on's option combinations with their stock (AppointmentProductOptionsItemModel),
    /// one row per stock record; stockList offers 1 up to what is in stock (10 at most).
    /// </summary>
    static object ProductOptions(PortalRequest r)
    {
        _ = r.Customer;
        var product = r.State.Product(r.Int("productId")) ?? throw new PortalError(404, "Unknown product " + r.Str("productId") + ".");
        var addOnPrice = r.Data.Services.SelectMany(s => s.AddOns).FirstOrDefault(a => a.Type == "product" && a.ItemId == product.Id)?.Price ?? product.Price;
        string NameIn(InventoryRecord rec, string flag)
        {
            var set = product.OptionSets.FirstOrDefault(s => s.Flag == flag);
            var option = set?.Options.FirstOrDefault(o => rec.OptionIds.Contains(o.Id));
            return option == null ? null : string.IsNullOrEmpty(option.Description) ? option.Name : option.Description;
        }
        return product.Inventory.Select(rec => new
        {
            Size = NameIn(rec, "1"),
            Color = NameIn(rec, "2"),
            Sample = (string)null,
            Custom = NameIn(rec, "3"),
            InventoryId = rec.Id.ToString(CultureInfo.InvariantCulture),
            BarCode = rec.BarCode ?? "",
            Surcharge = product.OptionSets.SelectMany(s => s.Options).Where(o => rec.OptionIds.Contains(o.Id)).Sum(o => o.Surcharge),
            stockList = Enumerable.Range(1, product.ManageInventory == 1 ? Math.Min(10, rec.Quantity) : 10).Select(n => new { isStock = n }).ToList(),
            pickerSelectedIndex = 0,
            AddonId = product.Id.ToString(CultureInfo.InvariantCulture),
            AddonName = product.Name,
            AddonPrice = addOnPrice,
            Image = r.Abs(product.Images.FirstOrDefault()),
            Quantity = (string)null,
            product.ShippingOption,
        }).ToList();
    }

    /// <summary>The customer's packages that can pay for the service (AppointmentPackagesItemModel).</summary>
    static object Packages(PortalRequest r)
    {
        var c = r.Customer;
        var itemType = (r.Str("itemType") ?? "service").ToLowerInvariant() == "class" ? "class" : "service";
        return Views.Redeemable(r.State, c, itemType, r.Int("serviceId")).Select(x => new
        {
            PackageName = x.package?.Name ?? "Package",
            QuantityTotal = x.item.Quantity.ToString(CultureInfo.InvariantCulture),
            Booked = x.item.Used.ToString(CultureInfo.InvariantCulture),
            Available = (x.item.Quantity - x.item.Used).ToString(CultureInfo.InvariantCulture),
            PackageEnrollmentId = x.held.Id.ToString(CultureInfo.InvariantCulture),
            PackageItemId = x.item.Id.ToString(CultureInfo.InvariantCulture),
        }).ToList();
    }

    /// <summary>Full payment and/or initial deposit, as the service allows.</summary>
    static object PaymentOptions(PortalRequest r)
    {
        _ = r.Customer;
        var service = ServiceOf(r);
        var options = new List<object>();
        if (service.AllowFullPayment)
            options.Add(new { Option = "Full Payment", Price = (decimal)service.Price, IsSelected = false });
        if (service.AllowDeposit)
            options.Add(new { Option = "Initial Deposit", Price = (decimal)service.Deposit, IsSelected = false });
        return options;
    }
}
