// Part of the stand-in portal (stubs/Server): sign-in and what the app reads before and right
// after it (styles, terms, privacy, sign-up settings, modules, banners, device report).
using System.Text;
using Newtonsoft.Json.Linq;
using StandInPortal.Data;
using StandInPortal.Portal;

namespace StandInPortal.Handlers;

/// <summary>
/// Login and start-up requests. The pre-login reads (styles, texts, sign-up settings, login,
/// forgotten password) need no credentials; the rest need the api key issued at login.
/// </summary>
public static class LoginHandlers
{
    public static void Register(Dispatcher d)
    {
        d.Add("getAppStyles", AppStyles);
        d.Add("getTermsofService", r => r.State.Business.TermsOfService ?? "");
        d.Add("getPrivacyPolicy", r => r.State.Business.PrivacyPolicy ?? "");
        d.Add("customerRegistrationDetails", RegistrationDetails);
        d.Add("getLoginData", Login);
        d.Add("fotgotPassword", ForgotPassword);
        d.Add("setCustomerAppLoggedInInfo", DeviceInfo);
        d.Add("getModulesList", Modules);
        d.Add("getMobileBannerImagesList", r =>
        {
            _ = r.Customer;
            return r.State.Business.Banners.Select(b => new { SourceImage = r.Abs(b) }).ToList();
        });
    }

    /// <summary>
    /// AppStylesModel: the business's colours and chat settings as data.json has them, with its
    /// images as absolute addresses of this server.
    /// </summary>
    static object AppStyles(PortalRequest r)
    {
        var b = r.State.Business;
        var styles = (JObject)b.Styles.DeepClone();
        styles["backgroundImageSource"] = r.Abs(b.BackgroundImage);
        styles["backgroundLoginImageSource"] = r.Abs(b.LoginBackgroundImage);
        styles["logoImageSource"] = r.Abs(b.LogoImage);
        return styles;
    }

    static object RegistrationDetails(PortalRequest r) => new
    {
        r.State.Business.OnlineRestriction,
        RequiredFields = r.State.Business.RequiredFields,
    };

    /// <summary>
    /// LoginModel with a new api key for a known user name (or e-mail) and its password; JSON
    /// null for anything else, which the login page shows as "Invalid credentials..".
    /// </summary>
    static object Login(PortalRequest r)
    {
        var user = (r.Str("userName") ?? "").Trim();
        var password = r.Str("password") ?? "";
        var customer = r.Data.Customers.FirstOrDefault(c => string.Equals(c.UserName, user, StringComparison.OrdinalIgnoreCase) || string.Equals(c.Email, user, StringComparison.OrdinalIgnoreCase));
        if (customer == null || (customer.Password != password && Base64(customer.Password) != password) || user.Length == 0)
            return null;
        var key = Guid.NewGuid().ToString("N");
        customer.ApiKeys.Add(key);
        var membership = r.State.ActiveMemberships(customer).Select(h => r.State.Membership(h.MembershipId)).FirstOrDefault(m => m != null);
        return new
        {
            ApiKey = key,
            CustomerName = customer.UserName,
            CustomerId = customer.Id.ToString(),
            FullName = Views.FullName(customer),
            MembsershipName = membership?.Name ?? "",
            MembsershipStatus = membership != null ? "Active" : customer.Memberships.Count > 0 ? "Expired" : "",
            CustomerDisableChat = customer.DisableChat,
        };
    }

    /// <summary>
    /// A password as business 2669's app sends it, on login and on a password change: Base64 of
    /// its UTF-8 text (the other businesses send it as typed).
    /// </summary>
    public static string Base64(string password) => Convert.ToBase64String(Encoding.UTF8.GetBytes(password));

    /// <summary>
    /// Sets a new password and "mails" it (the e-mail log shows it). The popup shows the answer
    /// and closes only on "please check your email for your new password".
    /// </summary>
    static object ForgotPassword(PortalRequest r)
    {
        var email = (r.Str("email") ?? "").Trim();
        var customer = r.Data.Customers.FirstOrDefault(c => email.Length > 0 && (string.Equals(c.Email, email, StringComparison.OrdinalIgnoreCase) || string.Equals(c.UserName, email, StringComparison.OrdinalIgnoreCase)));
        if (customer == null)
            return "Email address not found in the system.";
        var password = "Tmp" + r.State.NextId() + "!";
        customer.Password = password;
        customer.EmailLog.Add(new EmailLogEntry
        {
            Id = r.State.NextId(),
            Type = "Email",
            Subject = "Your new password",
            From = r.State.Business.Email,
            To = customer.Email,
            Date = Dates.IsoMoment(r.State.Now),
            Status = "Delivered",
            Content = "<p>Your new password is <b>" + password + "</b>. Please change it after you sign in.</p>",
        });
        return "please check your email for your new password";
    }

    /// <summary>Records the device the customer signed in on ("setCustomerAppLoggedInInfo").</summary>
    static object DeviceInfo(PortalRequest r)
    {
        var customer = r.Customer;
        var report = (JObject)r.Body.DeepClone();
        report.Remove("apiKey");
        customer.Devices.Add(report);
        return "success";
    }

    /// <summary>Every module the app knows (FeatureListItemModel), in the business's order.</summary>
    static object Modules(PortalRequest r)
    {
        _ = r.Customer;
        return r.State.Business.Modules.Select(m => new { m.Type, m.Name, m.SingularName, SourceImage = r.Abs(m.Image) }).ToList();
    }
}
