// Part of the stand-in portal (stubs/Server); a record of data.json: everything the portal knows, as data.json holds it and as the handlers change it.
using Newtonsoft.Json.Linq;

namespace StandInPortal.Data;

/// <summary>
/// Everything the portal knows, as data.json holds it and as the handlers change it.
/// </summary>
public class PortalData
{
    /// <summary>
    /// The business itself: settings, texts, styles, lists of choices.
    /// </summary>
    public Business Business { get; set; } = new();
    public List<Location> Locations { get; set; } = new();
    public List<Category> ServiceCategories { get; set; } = new();
    public List<Service> Services { get; set; } = new();
    /// <summary>
    /// Providers: who performs services and classes, and who chats.
    /// </summary>
    public List<Staff> Staff { get; set; } = new();
    /// <summary>
    /// Every booking of every customer; customer 0 is a walk-in.
    /// </summary>
    public List<Appointment> Appointments { get; set; } = new();
    public List<Category> ClassCategories { get; set; } = new();
    public List<ClassItem> Classes { get; set; } = new();
    public List<ClassEnrollment> ClassEnrollments { get; set; } = new();
    public List<Category> MembershipCategories { get; set; } = new();
    public List<Membership> Memberships { get; set; } = new();
    public List<Category> PackageCategories { get; set; } = new();
    public List<Package> Packages { get; set; } = new();
    public List<Category> ProductCategories { get; set; } = new();
    public List<Product> Products { get; set; } = new();
    public List<GiftCard> GiftCards { get; set; } = new();
    /// <summary>
    /// Forms and agreements filled in on web pages this server serves.
    /// </summary>
    public List<FormDef> Forms { get; set; } = new();
    /// <summary>
    /// Promotion, deal-site, gift card and referral codes.
    /// </summary>
    public List<Coupon> Coupons { get; set; } = new();
    public List<Customer> Customers { get; set; } = new();
    public List<ChatMessage> ChatMessages { get; set; } = new();
    /// <summary>
    /// The lines of every customer's cart.
    /// </summary>
    public List<CartLine> Carts { get; set; } = new();
    public List<Order> Orders { get; set; } = new();
}
