// Part of the stand-in portal (stubs/Server): the customer's saved addresses, the store's pickup
// address, the business's locations with their hours, and the payment gateway.
using System.Globalization;
using StandInPortal.Data;
using StandInPortal.Portal;

namespace StandInPortal.Handlers;

/// <summary>
/// Addresses and locations. A new default billing or shipping address takes the default from
/// the others.
/// </summary>
public static class AddressHandlers
{
    public static void Register(Dispatcher d)
    {
        d.Add("getAddressListByCustomerId", r => r.Customer.Addresses.OrderByDescending(a => a.DefaultBilling).ThenBy(a => a.Id).Select(a => Views.AddressItem(r.Customer, a)).ToList());
        d.Add("getCustomerAddressListById", AddressById);
        d.Add("saveAddress", r => SaveAddress(r, false));
        d.Add("modifyAddress", r => SaveAddress(r, true));
        d.Add("deleteAddress", DeleteAddress);
        d.Add("getPicUpStoreAddressListByProviderId", r =>
        {
            _ = r.Customer;
            return new { PickupAddress = r.State.Business.PickupAddress };
        });
        d.Add("getPaymentGateway", r =>
        {
            _ = r.Customer;
            return new { GateWay = r.State.Business.PaymentGateway, GateWayShortForm = r.State.Business.PaymentGatewayShortForm };
        });
        d.Add("getLocationList", Locations);
        d.Add("getProviderContactAndHoursDetails", r =>
        {
            _ = r.Customer;
            var b = r.State.Business;
            return new { Image = r.Abs(b.Image), b.AboutUs, LocationDetailList = r.Data.Locations.Select(l => Views.LocationItem(l, false)).ToList() };
        });
    }

    static object AddressById(PortalRequest r)
    {
        var a = r.Customer.Addresses.FirstOrDefault(x => x.Id == r.Int("addressId"));
        if (a == null)
            return new object[0];
        return new[]
        {
            new { a.Type, Address = string.IsNullOrEmpty(a.Text) ? Views.AddressText(a) : a.Text, StreetAddress = a.Street, Suit = a.Suite, a.City, a.State, a.ZipCode, a.Country, a.DefaultBilling, a.DefaultShipping },
        };
    }

    /// <summary>"saveAddress" adds an address, "modifyAddress" changes the one with that Id.</summary>
    static object SaveAddress(PortalRequest r, bool modify)
    {
        var c = r.Customer;
        foreach (var (field, label) in new[] { ("StreetAddress", "Street address"), ("City", "City"), ("State", "State"), ("ZipCode", "Zip code"), ("Country", "Country") })
            if (string.IsNullOrWhiteSpace(r.Str(field)))
                throw new PortalError(400, label + " is required.");
        Address a;
        if (modify)
        {
            a = c.Addresses.FirstOrDefault(x => x.Id == r.Int("Id")) ?? throw new PortalError(404, "Address " + r.Str("Id") + " is not one of the customer's.");
        }
        else
        {
            a = new Address { Id = r.State.NextId() };
            c.Addresses.Add(a);
        }
        a.Type = string.IsNullOrWhiteSpace(r.Str("LocationName")) ? "Home" : r.Str("LocationName").Trim();
        a.Text = r.Str("Address")?.Trim();
        a.Street = r.Str("StreetAddress").Trim();
        a.Suite = r.Str("Suit")?.Trim();
        a.City = r.Str("City").Trim();
        a.State = r.Str("State").Trim();
        a.ZipCode = r.Str("ZipCode").Trim();
        a.Country = r.Str("Country").Trim();
        a.DefaultShipping = r.Flag("ShippingAddress") || c.Addresses.Count == 1;
        a.DefaultBilling = r.Flag("BillingAddress") || c.Addresses.Count == 1;
        foreach (var other in c.Addresses.Where(x => x != a))
        {
            if (a.DefaultShipping)
                other.DefaultShipping = false;
            if (a.DefaultBilling)
                other.DefaultBilling = false;
        }
        return modify ? "Address updated" : "Address saved";
    }

    static object DeleteAddress(PortalRequest r)
    {
        var c = r.Customer;
        var a = c.Addresses.FirstOrDefault(x => x.Id == r.Int("addressId"));
        if (a == null)
            return false;
        c.Addresses.Remove(a);
        if (a.DefaultBilling && c.Addresses.Count > 0 && !c.Addresses.Any(x => x.DefaultBilling))
            c.Addresses[0].DefaultBilling = true;
        if (a.DefaultShipping && c.Addresses.Count > 0 && !c.Addresses.Any(x => x.DefaultShipping))
            c.Addresses[0].DefaultShipping = true;
        return true;
    }

    /// <summary>The locations grouped by state (LocationsGroupModel), the preferred one selected.</summary>
    static object Locations(PortalRequest r)
    {
        var c = r.Customer;
        return r.Data.Locations.GroupBy(l => (l.StateCode, l.StateName)).OrderBy(g => g.Key.StateName).Select(g => new
        {
            GroupId = g.Key.StateCode,
            GroupName = g.Key.StateName,
            Expanded = false,
            GroupCount = g.Count(),
            Items = g.Select(l => Views.LocationItem(l, l.Id == c.LocationPreferenceId)).ToList(),
        }).ToList();
    }
}
