// Part of the stand-in portal (stubs/Server): the portal's whole state, loaded afresh from
// data.json at each start and kept in memory; every handler reads and changes it under Sync.
using System.Collections;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json;
using StandInPortal.Data;

namespace StandInPortal.Portal;

/// <summary>
/// The business's data and the customers' records. Nothing is written back to disk: a restart
/// starts from data.json again. Relative dates of data.json ("today+3") are made absolute at
/// load, against the state's clock.
/// </summary>
public class PortalState
{
    int lastId;

    public PortalState(PortalData data, Func<DateTime> clock = null)
    {
        Data = data;
        Clock = clock ?? (() => DateTime.Now);
        MakeDatesAbsolute(Today);
        lastId = Math.Max(100000, MaxId(data, new HashSet<object>(ReferenceEqualityComparer.Instance)));
    }

    public PortalData Data { get; }

    /// <summary>Held while a request reads or changes the state.</summary>
    public object Sync { get; } = new();

    /// <summary>The portal's clock (the business's local time); tests may set their own.</summary>
    public Func<DateTime> Clock { get; set; }

    public DateTime Now => Clock();

    public DateTime Today => Now.Date;

    /// <summary>The file the state was loaded from, if any.</summary>
    public string SourcePath { get; private set; }

    public static PortalState Load(string path, Func<DateTime> clock = null)
    {
        var data = JsonConvert.DeserializeObject<PortalData>(File.ReadAllText(path)) ?? new PortalData();
        return new PortalState(data, clock) { SourcePath = Path.GetFullPath(path) };
    }

    /// <summary>A new id, unique over everything the state holds.</summary>
    public int NextId() => ++lastId;

    /// <summary>"INV-" and the number after the highest one issued.</summary>
    public string NextInvoiceNumber()
    {
        var highest = Data.Customers.SelectMany(c => c.Invoices)
            .Select(i => int.TryParse(new string((i.Number ?? "").Where(char.IsDigit).ToArray()), out var n) ? n : 0)
            .DefaultIfEmpty(1000).Max();
        return "INV-" + (highest + 1).ToString(CultureInfo.InvariantCulture);
    }

    public Business Business => Data.Business;

    public Location Location(int id) => Data.Locations.FirstOrDefault(l => l.Id == id);

    public Service Service(int id) => Data.Services.FirstOrDefault(s => s.Id == id);

    public Staff Staff(int id) => Data.Staff.FirstOrDefault(s => s.Id == id);

    public ClassItem Class(int id) => Data.Classes.FirstOrDefault(c => c.Id == id);

    public Membership Membership(int id) => Data.Memberships.FirstOrDefault(m => m.Id == id);

    public Package Package(int id) => Data.Packages.FirstOrDefault(p => p.Id == id);

    public Product Product(int id) => Data.Products.FirstOrDefault(p => p.Id == id);

    public GiftCard GiftCard(int id) => Data.GiftCards.FirstOrDefault(g => g.Id == id);

    public FormDef Form(int id) => Data.Forms.FirstOrDefault(f => f.Id == id);

    public Customer Customer(int id) => Data.Customers.FirstOrDefault(c => c.Id == id);

    public List<CartLine> Cart(int customerId) => Data.Carts.Where(l => l.CustomerId == customerId).OrderBy(l => l.Id).ToList();

    /// <summary>
    /// The person a booking is for: the customer (member 0) or one of their family members.
    /// </summary>
    public string PersonName(Customer customer, int memberId)
    {
        if (memberId == 0)
            return (customer.FirstName + " " + customer.LastName).Trim();
        var member = customer.Family.FirstOrDefault(f => f.Id == memberId);
        return member == null ? "" : (member.FirstName + " " + member.LastName).Trim();
    }

    /// <summary>The customer's memberships that are active today.</summary>
    public List<HeldMembership> ActiveMemberships(Customer customer) => customer.Memberships
        .Where(m => string.Equals(m.Status, "Active", StringComparison.OrdinalIgnoreCase)
            && (string.IsNullOrEmpty(m.EndDate) || Dates.Day(m.EndDate) >= Today))
        .ToList();

    void MakeDatesAbsolute(DateTime today)
    {
        string A(string text) => Dates.Absolute(text, today);
        foreach (var a in Data.Appointments)
            a.Date = A(a.Date);
        foreach (var s in Data.Staff)
            foreach (var t in s.TimeOff)
                t.Date = A(t.Date);
        foreach (var c in Data.Classes)
            foreach (var s in c.Sessions)
                s.Date = A(s.Date);
        foreach (var c in Data.Coupons)
            c.Expires = A(c.Expires);
        foreach (var m in Data.ChatMessages)
            m.SentAt = A(m.SentAt);
        foreach (var o in Data.Orders)
            o.Date = A(o.Date);
        foreach (var l in Data.Carts)
            l.AddedAt = A(l.AddedAt);
        foreach (var c in Data.Customers)
        {
            foreach (var m in c.Memberships)
            {
                m.StartDate = A(m.StartDate);
                m.EndDate = A(m.EndDate);
            }
            foreach (var p in c.Packages)
            {
                p.PurchaseDate = A(p.PurchaseDate);
                p.ExpiryDate = A(p.ExpiryDate);
            }
            foreach (var i in c.Invoices)
                i.Date = A(i.Date);
            foreach (var l in c.Loyalty)
                l.Date = A(l.Date);
            foreach (var n in c.Notifications)
                n.Date = A(n.Date);
            foreach (var e in c.EmailLog)
                e.Date = A(e.Date);
            foreach (var f in c.Forms)
                f.Date = A(f.Date);
        }
    }

    /// <summary>The highest int property named Id anywhere in the data.</summary>
    static int MaxId(object node, HashSet<object> seen)
    {
        if (node == null || node is string || node.GetType().IsPrimitive || !seen.Add(node))
            return 0;
        var max = 0;
        if (node is IEnumerable items && node is not Newtonsoft.Json.Linq.JToken)
        {
            foreach (var item in items)
                max = Math.Max(max, MaxId(item, seen));
            return max;
        }
        if (node.GetType().Namespace != typeof(PortalData).Namespace)
            return 0;
        foreach (var property in node.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            var value = property.GetValue(node);
            if (property.Name == "Id" && value is int id)
                max = Math.Max(max, id);
            else
                max = Math.Max(max, MaxId(value, seen));
        }
        return max;
    }
}
