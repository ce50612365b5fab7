// Part of the stand-in portal (stubs/Server): one call of the app, with its query fragment, its
// JSON body and the customer its api key belongs to.
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StandInPortal.Data;

namespace StandInPortal.Portal;

/// <summary>
/// A read carries everything in its query (requestType, apiUsername, apiKey, then the caller's
/// fragment); a write carries a JSON object. Values are looked up by name, ignoring case, in the
/// body first and then in the query. The query is split by hand: the app does not always escape
/// its fragments (a "+5:30" offset, a search text with spaces), so "+" stays "+".
/// </summary>
public class PortalRequest
{
    readonly Dictionary<string, string> query = new(StringComparer.OrdinalIgnoreCase);
    Customer customer;

    public PortalRequest(PortalState state, string rawQuery, JObject body, string baseUrl)
    {
        State = state;
        Body = body ?? new JObject();
        BaseUrl = baseUrl.TrimEnd('/');
        foreach (var part in (rawQuery ?? "").TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            var eq = part.IndexOf('=');
            var key = Unescape(eq < 0 ? part : part.Substring(0, eq)).Trim();
            var value = eq < 0 ? "" : Unescape(part.Substring(eq + 1)).Trim();
            if (key.Length > 0)
                query.TryAdd(key, value);
        }
    }

    public PortalState State { get; }

    public PortalData Data => State.Data;

    public JObject Body { get; }

    /// <summary>The address the app reached this server at, e.g. "http://127.0.0.1:5080".</summary>
    public string BaseUrl { get; }

    public string RequestType => Str("requestType");

    static string Unescape(string text)
    {
        try
        {
            return Uri.UnescapeDataString(text);
        }
        catch (UriFormatException)
        {
            return text;
        }
    }

    /// <summary>The body's value of that name (any case).</summary>
    public JToken Token(string name) => Body.GetValue(name, StringComparison.OrdinalIgnoreCase);

    /// <summary>A value as text: from the body, else from the query; null when absent.</summary>
    public string Str(string name)
    {
        var token = Token(name);
        if (token != null)
        {
            if (token.Type == JTokenType.Null)
                return null;
            if (token is JValue value)
                return Convert.ToString(value.Value, CultureInfo.InvariantCulture);
            return token.ToString(Formatting.None);
        }
        return query.TryGetValue(name, out var text) ? text : null;
    }

    public bool Has(string name) => !string.IsNullOrEmpty(Str(name));

    public int Int(string name, int fallback = 0)
    {
        var text = Str(name);
        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value))
            return value;
        if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            return (int)number;
        return fallback;
    }

    public double Dbl(string name, double fallback = 0)
    {
        var text = Str(name);
        return double.TryParse((text ?? "").Replace("$", "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : fallback;
    }

    /// <summary>"1", "true" or "yes" (any case).</summary>
    public bool Flag(string name)
    {
        var text = (Str(name) ?? "").Trim().ToLowerInvariant();
        return text == "1" || text == "true" || text == "yes";
    }

    /// <summary>Comma-separated ids, e.g. "12,15," gives 12 and 15.</summary>
    public List<int> Ids(string name) => (Str(name) ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
        .Select(p => int.TryParse(p, NumberStyles.Integer, CultureInfo.InvariantCulture, out var id) ? id : 0).Where(id => id != 0).ToList();

    /// <summary>
    /// The signed-in customer: the one the apiKey was issued to. An unknown key, a user name
    /// that is not the key's, or a customerId that is another customer's refuses the call, so
    /// RestCommonService throws and the page shows its own alert.
    /// </summary>
    public Customer Customer
    {
        get
        {
            if (customer != null)
                return customer;
            var key = Str("apiKey");
            var found = string.IsNullOrEmpty(key) ? null : Data.Customers.FirstOrDefault(c => c.ApiKeys.Contains(key));
            if (found == null)
                throw new PortalError(401, "Unknown apiKey: sign in again.");
            var user = Str("apiUsername");
            if (!string.IsNullOrEmpty(user) && !string.Equals(user, found.UserName, StringComparison.OrdinalIgnoreCase))
                throw new PortalError(401, "The apiKey was not issued to " + user + ".");
            var asked = Str("customerId");
            if (!string.IsNullOrWhiteSpace(asked) && asked.Trim() != "0" && asked.Trim() != found.Id.ToString(CultureInfo.InvariantCulture))
                throw new PortalError(403, "Customer " + asked + " is not the signed-in customer.");
            customer = found;
            return customer;
        }
    }

    /// <summary>
    /// An address of this server ("/forms/1") made absolute with the address the app used;
    /// absolute addresses and empty ones come back unchanged.
    /// </summary>
    public string Abs(string url)
    {
        if (string.IsNullOrEmpty(url) || url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            return url;
        return BaseUrl + (url.StartsWith('/') ? url : "/" + url);
    }
}
