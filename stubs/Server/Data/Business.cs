// Part of the stand-in portal (stubs/Server); a record of data.json: the business: its settings, texts, app styles and the fixed lists the app offers.
using Newtonsoft.Json.Linq;

namespace StandInPortal.Data;

/// <summary>
/// The business: its settings, texts, app styles and the fixed lists the app offers.
/// </summary>
public class Business
{
    public int ProviderId { get; set; }
    public string Name { get; set; }
    public string AboutUs { get; set; }
    /// <summary>
    /// Addresses that start with "/" are served by this server and sent absolute.
    /// </summary>
    public string Image { get; set; }
    public string LogoImage { get; set; }
    public string BackgroundImage { get; set; }
    public string LoginBackgroundImage { get; set; }
    public string Phone { get; set; }
    public string Email { get; set; }
    /// <summary>
    /// "No Result" for a business without card payments.
    /// </summary>
    public string PaymentGateway { get; set; }
    public string PaymentGatewayShortForm { get; set; }
    public string PickupAddress { get; set; }
    public string TermsOfService { get; set; }
    public string PrivacyPolicy { get; set; }
    /// <summary>
    /// HTML shown at /policies/cancellation.
    /// </summary>
    public string CancellationPolicy { get; set; }
    /// <summary>
    /// HTML shown at /policies/shipping.
    /// </summary>
    public string ShippingPolicy { get; set; }
    /// <summary>
    /// Added once to an order with shipped products.
    /// </summary>
    public double FlatShippingFee { get; set; }
    /// <summary>
    /// Share of the shipping charge added as tax, e.g. 0.08.
    /// </summary>
    public double ShippingTaxRate { get; set; }
    /// <summary>
    /// A change this many hours or more before the appointment costs nothing.
    /// </summary>
    public int PenaltyFreeHours { get; set; }
    /// <summary>
    /// Share of the service price charged for a late cancellation.
    /// </summary>
    public double CancelPenaltyPercent { get; set; }
    /// <summary>
    /// Flat charge for a late reschedule.
    /// </summary>
    public double ReschedulePenalty { get; set; }
    public double LoyaltyPointsPerDollar { get; set; }
    /// <summary>
    /// "customer" or "provider"; see the slot calendar.
    /// </summary>
    public string TimezoneView { get; set; }
    public string SpTimezoneId { get; set; }
    /// <summary>
    /// True hides the app's sign-up.
    /// </summary>
    public bool OnlineRestriction { get; set; }
    /// <summary>
    /// The sign-up form's *Show and *Required flags.
    /// </summary>
    public Dictionary<string, bool> RequiredFields { get; set; } = new();
    /// <summary>
    /// AppStylesModel fields other than the images, sent as they are.
    /// </summary>
    public JObject Styles { get; set; } = new();
    /// <summary>
    /// Tile title by tile key (OutStandingBalance, PendingFroms, ...).
    /// </summary>
    public Dictionary<string, string> DashboardTitles { get; set; } = new();
    public List<Module> Modules { get; set; } = new();
    public List<string> Banners { get; set; } = new();
    public List<Relationship> Relationships { get; set; } = new();
    public List<string> Carriers { get; set; } = new();
    public List<TimeZoneEntry> TimeZones { get; set; } = new();
}
