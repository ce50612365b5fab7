// Part of the stand-in portal (stubs/Server): the customer's own record: sign-up, profile,
// password, carriers, preferred location, message preferences and loyalty points.
using System.Globalization;
using System.Text;
using StandInPortal.Data;
using StandInPortal.Portal;

namespace StandInPortal.Handlers;

/// <summary>
/// Profile and account settings. "saveCustomer" both signs a new customer up (customerId "0",
/// no api key) and saves the signed-in customer's profile.
/// </summary>
public static class AccountHandlers
{
    static readonly string[] PreferenceNames =
    {
        "EmailAppointmentReminder", "EmailConfirmation", "EmailSpecialOffers", "EmailNewsletter", "EmailRatingFeedback",
        "UnsubscribeAutoresponder", "UnsubscribeAllEmail", "TextAppointmentReminder", "TextConfirmation", "UnsubscribeAllText",
        "MobileNotificationAppointmentReminder", "MobileNotificationSpecialOffers", "MobileNotificationNewsletter", "MobileNotificationUnsubscribeAutoresponder",
    };

    public static void Register(Dispatcher d)
    {
        d.Add("saveCustomer", SaveCustomer);
        d.Add("getMyProfileDetails", r => new[] { Profile(r.Customer) });
        d.Add("updatePassword", UpdatePassword);
        d.Add("getCarrier", r =>
        {
            _ = r.Customer;
            return r.State.Business.Carriers.Select(c => new { CarrierId = c }).ToList();
        });
        d.Add("getLocationPreference", r => Preference(r, r.Customer.LocationPreferenceId));
        d.Add("setCustomerLocationPreference", SetLocationPreference);
        d.Add("getCustomerPreferenceDetails", r => PreferenceNames.ToDictionary(n => n, n => r.Customer.Preferences.TryGetValue(n, out var on) && on));
        d.Add("saveCustomerPreferences", SavePreferences);
        d.Add("getLoyaltyPointsList", Loyalty);
    }

    static object SaveCustomer(PortalRequest r)
    {
        var asked = (r.Str("customerId") ?? "0").Trim();
        if (!r.Has("apiKey") && (asked == "0" || asked == ""))
            return SignUp(r);
        var c = r.Customer;
        var email = (r.Str("email") ?? "").Trim();
        if (email.Length == 0)
            return "Email is required.";
        if (r.Data.Customers.Any(o => o != c && (string.Equals(o.Email, email, StringComparison.OrdinalIgnoreCase) || string.Equals(o.UserName, email, StringComparison.OrdinalIgnoreCase))))
            return "Email address is already used by another customer.";
        if (string.IsNullOrWhiteSpace(r.Str("firstName")))
            return "First name is required.";
        c.FirstName = r.Str("firstName")?.Trim();
        c.MiddleName = r.Str("middleName")?.Trim();
        c.LastName = r.Str("lastName")?.Trim();
        c.Email = email;
        c.Gender = r.Str("gender") ?? c.Gender;
        c.Birthday = Birthday(r.Str("dateOfBirth"));
        c.HomePhone = r.Str("phone");
        c.MobilePhone = r.Str("mobile");
        c.BusinessPhone = r.Str("businessPhone");
        c.BusinessName = r.Str("businessName");
        c.Website = r.Str("website");
        c.Fax = r.Str("fax");
        c.MemberId = (r.Str("memberId") ?? "").Trim();
        c.CarrierId = r.Str("carrier") ?? "";
        return "customer updated";
    }

    /// <summary>
    /// A new customer from the sign-up page: "customer registered", or "customer already
    /// registered" when the e-mail is known.
    /// </summary>
    static object SignUp(PortalRequest r)
    {
        var email = (r.Str("email") ?? "").Trim();
        var password = r.Str("password") ?? "";
        if (email.Length == 0 || password.Length == 0)
            return "Email and password are required.";
        if (r.Data.Customers.Any(c => string.Equals(c.Email, email, StringComparison.OrdinalIgnoreCase) || string.Equals(c.UserName, email, StringComparison.OrdinalIgnoreCase)))
            return "customer already registered";
        var customer = new Customer
        {
            Id = r.State.NextId(),
            UserName = email,
            Password = password,
            Email = email,
            FirstName = r.Str("firstName")?.Trim(),
            LastName = r.Str("lastName")?.Trim(),
            Gender = r.Str("gender"),
            Birthday = Birthday(r.Str("dateOfBirth")),
            HomePhone = r.Str("phone"),
            MobilePhone = r.Str("mobile"),
            BusinessPhone = r.Str("businessPhone"),
            BusinessName = r.Str("businessName"),
            Website = r.Str("website"),
            Address = r.Str("address"),
            ZipCode = r.Str("zipCode"),
            MemberId = "",
            Preferences = new Dictionary<string, bool>
            {
                ["EmailAppointmentReminder"] = true,
                ["EmailConfirmation"] = true,
                ["TextAppointmentReminder"] = r.Flag("smsReminder"),
                ["MobileNotificationAppointmentReminder"] = true,
            },
        };
        r.Data.Customers.Add(customer);
        customer.EmailLog.Add(new EmailLogEntry
        {
            Id = r.State.NextId(),
            Type = "Email",
            Subject = "Welcome to " + r.State.Business.Name,
            From = r.State.Business.Email,
            To = email,
            Date = Dates.IsoMoment(r.State.Now),
            Status = "Delivered",
            Content = "<p>Welcome! You can now sign in with " + System.Net.WebUtility.HtmlEncode(email) + ".</p>",
        });
        return "customer registered";
    }

    /// <summary>"MM/dd/yyyy" (or "yyyy-MM-dd") into "yyyy-MM-dd"; "" for none.</summary>
    static string Birthday(string text) => Dates.TryDay(text, out var day) && day.Year > 1900 ? Dates.Iso(day) : "";

    /// <summary>The customer's profile (CustomerModel).</summary>
    public static object Profile(Customer c)
    {
        var hasBirthday = Dates.TryDay(c.Birthday, out var birthday);
        return new
        {
            CustomerId = c.Id,
            c.FirstName,
            c.MiddleName,
            c.LastName,
            CustomerFirstLastName = Views.FullName(c),
            c.Email,
            c.Gender,
            Birthday = hasBirthday ? Dates.Iso(birthday) : "0000-00-00",
            c.HomePhone,
            c.BusinessPhone,
            c.BusinessName,
            c.MobilePhone,
            c.Fax,
            c.Website,
            MemberId = c.MemberId ?? "",
            CarrierId = c.CarrierId ?? "",
            CustomerDisableChat = c.DisableChat,
            DOB = hasBirthday ? Dates.DisplayDay(birthday) : "",
            DisplayMobile = c.MobilePhone ?? "",
            DisplayPhone = c.HomePhone ?? "",
            DisplayBusinessPhone = c.BusinessPhone ?? "",
            DisplayFax = c.Fax ?? "",
            CarrierDisplayName = c.CarrierId ?? "",
            BusinessDisplayName = c.BusinessName ?? "",
            WebsiteDisplayName = c.Website ?? "",
        };
    }

    /// <summary>"Password successfully updated", or why not.</summary>
    static object UpdatePassword(PortalRequest r)
    {
        var c = r.Customer;
        var old = r.Str("oldPassword") ?? "";
        var fresh = r.Str("newPassword") ?? "";
        if (old == LoginHandlers.Base64(c.Password))
        {
            // Business 2669's app sends both passwords Base64-encoded; the portal keeps the text.
            old = c.Password;
            fresh = Encoding.UTF8.GetString(Convert.FromBase64String(fresh));
        }
        if (old != c.Password)
            return "Old password is incorrect.";
        if (fresh.Length < 6 || !fresh.Any(char.IsLetter) || !fresh.Any(char.IsDigit))
            return "New password must have at least 6 characters, with a letter and a digit.";
        if (fresh == old)
            return "New password must differ from the old one.";
        c.Password = fresh;
        return "Password successfully updated";
    }

    /// <summary>LocationPreferenceModel; "0" and "" for none.</summary>
    static object Preference(PortalRequest r, int locationId)
    {
        var location = r.State.Location(locationId);
        return new { LocationId = location?.Id.ToString(CultureInfo.InvariantCulture) ?? "0", LocationName = location?.Name ?? "" };
    }

    static object SetLocationPreference(PortalRequest r)
    {
        var c = r.Customer;
        var location = r.State.Location(r.Int("locationId"));
        if (location == null)
            return Preference(r, 0);
        c.LocationPreferenceId = location.Id;
        return Preference(r, location.Id);
    }

    /// <summary>Stores the "1"/"0" flags of "saveCustomerPreferences".</summary>
    static object SavePreferences(PortalRequest r)
    {
        var c = r.Customer;
        foreach (var name in PreferenceNames)
            if (r.Str(name) != null)
                c.Preferences[name] = r.Flag(name);
        if (r.Flag("unsubscribeAllmobileNotification"))
            foreach (var name in PreferenceNames.Where(n => n.StartsWith("MobileNotification") && !n.EndsWith("Autoresponder")))
                c.Preferences[name] = false;
        return "Preferences saved successfully.";
    }

    /// <summary>Loyalty entries, oldest first, each with the running total after it.</summary>
    static object Loyalty(PortalRequest r)
    {
        var total = 0;
        return r.Customer.Loyalty.OrderBy(l => Dates.Day(l.Date)).Select(l =>
        {
            total += l.Points;
            return new { LoyaltyPoints = total, Date = Dates.DisplayDay(Dates.Day(l.Date)), l.InvoiceNumber, l.Points, l.Status };
        }).ToList();
    }
}
