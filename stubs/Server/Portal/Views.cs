// Part of the stand-in portal (stubs/Server): turns the portal's records into the app's models
// (property names are the JSON names the app reads) where more than one handler needs them.
using System.Globalization;
using StandInPortal.Data;

namespace StandInPortal.Portal;

/// <summary>
/// Shared model builders. No Color or Thickness field is ever sent: JSON cannot fill a Xamarin
/// Color, and the app colours rows itself.
/// </summary>
public static class Views
{
    static readonly CultureInfo Us = CultureInfo.GetCultureInfo("en-US");

    public static string Money(double amount) => amount.ToString("C2", Us);

    public static string FullName(Customer c) => string.Join(" ", new[] { c.FirstName, c.LastName }.Where(s => !string.IsNullOrWhiteSpace(s)));

    /// <summary>A service as the appointment pages show it (AppointmentItemModel).</summary>
    public static object ServiceItem(PortalRequest r, Service s)
    {
        var hasRange = !string.IsNullOrEmpty(s.PriceRangeText);
        return new
        {
            s.Id,
            s.Name,
            ServiceType = s.Type ?? s.Name,
            s.Description,
            Duration = s.Duration.ToString(CultureInfo.InvariantCulture),
            Cost = s.Price,
            ServiceCost = s.AllowDeposit ? s.Price : s.Price,
            FullPaymentChk = s.AllowFullPayment ? 1 : 0,
            InitialDepositChk = s.AllowDeposit ? 1 : 0,
            InitialDeposit = s.AllowDeposit ? ((int)Math.Round(s.Deposit)).ToString(CultureInfo.InvariantCulture) : "0",
            FinalPayment = s.AllowDeposit ? ((int)Math.Round(s.Price - s.Deposit)).ToString(CultureInfo.InvariantCulture) : "0",
            DisplayPrice = s.ShowPrice ? 1 : 0,
            DisplayPriceRangeText = s.PriceRangeText ?? "",
            Forms = s.FormIds.Count > 0 ? r.Abs("/forms/" + s.FormIds[0]) : "",
            Image = r.Abs(s.Image),
            ImageSource = r.Abs(s.Image),
            ImageSourceForViewPage = r.Abs(s.Image),
            ImageIsVisible = !string.IsNullOrEmpty(s.Image),
            ServiceNeedsService = "0",
            s.AllowMemberRegistration,
            MembershipAccess = s.MembershipIds.Count > 0 ? "1" : "0",
            MembershipAccessItems = s.MembershipIds.Select(id => new { memberShipItemId = id }).ToList(),
            AccessCode = s.AccessCode ?? "",
            IsGrantAccess = false,
            AtleastOneAddonRequired = s.AtLeastOneAddOnRequired ? 1 : 0,
            s.MultipleBooking,
            s.MultiTasking,
            s.NewBookingProcess,
            s.NoSlotSelection,
            NoSlotSelectionText = s.NoSlotSelectionText ?? "",
            OnlineResourceDisplayName = s.ResourceDisplayName ?? "Provider",
            s.GrouponRequired,
            AdditionalPersonBeNamed = s.MaxAdditionalPersons > 0,
            AdditionalPersonFromOnline = s.MaxAdditionalPersons > 0,
            s.AdditionalPersonPrice,
            AdvanceBooking = false,
            AdvanceBookingFee = 0.0,
            AdvancefeeVisible = false,
            Note = s.Note ?? "",
            NoteVisible = !string.IsNullOrEmpty(s.Note),
            CostRangeText = !hasRange,
            PriceRangeText = hasRange,
            IsSelected = false,
            HeaderText = "",
        };
    }

    /// <summary>
    /// The forms and agreements of an item (ItemFormsAgreementsModel): both lists null when the
    /// item has none, else both lists, numbered from 1, with IsSubmitted set for those the
    /// customer already filled in or signed.
    /// </summary>
    public static object FormsAgreements(PortalRequest r, Customer c, List<int> formIds, List<int> agreementIds, string itemType, int itemId)
    {
        if (formIds.Count == 0 && agreementIds.Count == 0)
            return new { FormsList = (object)null, AgreementsList = (object)null };
        object List(List<int> ids) => ids.Select(r.State.Form).Where(f => f != null).Select((f, i) =>
        {
            var url = r.Abs("/forms/" + f.Id + "?customerId=" + c.Id + "&itemType=" + itemType + "&itemId=" + itemId);
            return new
            {
                f.Id,
                f.Name,
                f.Type,
                Sequence = i + 1,
                WebVwURLSource = url,
                WebViewUrl = url,
                CanSkip = f.CanSkip ? "YES" : "NO",
                SkipForm = f.CanSkip,
                f.NoOnline,
                IsSubmitted = c.Forms.Any(x => x.FormId == f.Id && x.Status != "Pending"),
            };
        }).ToList();
        return new { FormsList = List(formIds), AgreementsList = List(agreementIds) };
    }

    /// <summary>A family member (FamilyMembersModel).</summary>
    public static object Member(PortalState state, Customer c, FamilyMember f, int order) => new
    {
        f.Id,
        CustomerId = c.Id,
        f.FirstName,
        f.MiddleName,
        f.LastName,
        FullName = ((f.FirstName ?? "") + " " + (f.LastName ?? "")).Trim(),
        f.Email,
        f.HomePhone,
        f.MobilePhone,
        f.Gender,
        Dob = string.IsNullOrEmpty(f.Dob) ? "0000-00-00" : f.Dob,
        Relation = state.Business.Relationships.FirstOrDefault(x => x.Id == f.RelationId)?.Name ?? "",
        f.RelationId,
        f.Details,
        EmgcontactName = f.EmgContactName,
        ContactrelationshipId = f.EmgContactRelationId,
        Emgcontactphone = f.EmgContactPhone,
        Status = true,
        IsPrimary = false,
        Type = false,
        DisplayOrder = order,
        Sequence = order,
        IsSelected = false,
    };

    /// <summary>"12 Oak Lane, Apt 4, Springfield, IL 62704, USA".</summary>
    public static string AddressText(Address a)
    {
        var cityLine = string.Join(" ", new[] { a.State, a.ZipCode }.Where(x => !string.IsNullOrWhiteSpace(x)));
        var parts = new[] { a.Street, a.Suite, a.City, cityLine, a.Country }.Where(x => !string.IsNullOrWhiteSpace(x));
        var text = string.Join(", ", parts);
        return string.IsNullOrEmpty(text) ? a.Text ?? "" : text;
    }

    /// <summary>A saved address as the address lists show it (DisplayAddressDetailsModel).</summary>
    public static object AddressItem(Customer c, Address a) => new
    {
        AddressId = a.Id,
        a.Type,
        CustomerName = FullName(c),
        Address = AddressText(a),
        DisplayAddressDetails = (a.Type ?? "Address") + ": " + AddressText(a)
            + (a.DefaultBilling ? "\nDefault billing address" : "") + (a.DefaultShipping ? "\nDefault shipping address" : ""),
        a.DefaultShipping,
        a.DefaultBilling,
        IsSelected = false,
    };

    /// <summary>A saved card (CardDetailsModel); only the last four digits are known.</summary>
    public static object CardItem(PortalState state, Customer c, Card card) => new
    {
        CardId = card.Id.ToString(CultureInfo.InvariantCulture),
        card.HolderName,
        CardNumber = "XXXX XXXX XXXX " + card.Last4,
        CardNumberDisplay = "XXXX XXXX XXXX " + card.Last4,
        CardExpiresDisplayName = "Expires " + card.ExpiryMonth + "/" + card.ExpiryYear,
        CardType = card.Type,
        card.ExpiryMonth,
        card.ExpiryYear,
        CVV = (string)null,
        Gateway = state.Business.PaymentGateway,
        SaveCard = true,
        IsDefalutCard = card.IsDefault,
        IsDeleteCard = !CardBillsSubscription(state, c, card),
        IsSelected = card.IsDefault,
    };

    /// <summary>Whether an active recurring membership is billed to the card.</summary>
    public static bool CardBillsSubscription(PortalState state, Customer c, Card card) => state.ActiveMemberships(c)
        .Any(h => h.CardId == card.Id && state.Membership(h.MembershipId)?.PaymentOptions.Any(o => o.Recurring) == true);

    /// <summary>"Mon: 09:00 AM - 07:00 PM" per day, closed days included.</summary>
    public static string HoursText(Dictionary<string, string> hours)
    {
        var days = new[] { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };
        return string.Join("\n", days.Select(d => d + ": " + (hours.TryGetValue(d, out var w) && Dates.TryWindow(w, out var from, out var to)
            ? Dates.Clock12(from) + " - " + Dates.Clock12(to) : "Closed")));
    }

    public static string LocationAddress(Location l) => string.Join(", ", new[] { l.Street, l.City, (l.StateCode + " " + l.Zip).Trim() }.Where(x => !string.IsNullOrWhiteSpace(x)));

    /// <summary>A location (LocationDetailModel).</summary>
    public static object LocationItem(Location l, bool selected) => new
    {
        LocationId = l.Id.ToString(CultureInfo.InvariantCulture),
        LocationName = l.Name,
        Address = LocationAddress(l),
        l.StateName,
        l.StateCode,
        WorkPhone = l.Phone,
        l.Extension,
        WorkingEmail = l.Email,
        WorkingHours = HoursText(l.Hours),
        IsBookEnabled = true,
        IsSelected = selected,
    };

    /// <summary>
    /// The customer's packages that cover the item and still have some left, with the package
    /// item that covers it.
    /// </summary>
    public static List<(HeldPackage held, HeldPackageItem item, Package package)> Redeemable(PortalState state, Customer c, string itemType, int itemId) => c.Packages
        .Where(p => string.IsNullOrEmpty(p.ExpiryDate) || Dates.Day(p.ExpiryDate) >= state.Today)
        .SelectMany(p => p.Items.Where(i => i.ItemType == itemType && i.ItemId == itemId && i.Quantity > i.Used).Select(i => (p, i, state.Package(p.PackageId))))
        .ToList();
}
