// Part of the stand-in portal (stubs/Server): card payments. Nothing is charged anywhere: a
// payment is a record on the portal's own invoice, and a card is checked only for being well
// formed (Luhn digit, expiry in the future, a 3 or 4 digit CVV).
using Newtonsoft.Json.Linq;
using StandInPortal.Data;

namespace StandInPortal.Portal;

/// <summary>
/// Checks the card of a checkout or an outstanding-balance payment and keeps a new card when the
/// customer asks for it. Only the last four digits of a card are kept.
/// </summary>
public static class CardPayments
{
    public static string Digits(string text) => new string((text ?? "").Where(char.IsDigit).ToArray());

    public static bool Luhn(string digits)
    {
        if (digits.Length < 13 || digits.Length > 19)
            return false;
        var sum = 0;
        for (var i = 0; i < digits.Length; i++)
        {
            var d = digits[digits.Length - 1 - i] - '0';
            if (i % 2 == 1)
            {
                d *= 2;
                if (d > 9)
                    d -= 9;
            }
            sum += d;
        }
        return sum % 10 == 0;
    }

    public static string TypeOf(string digits) => digits.FirstOrDefault() switch
    {
        '3' => "AMEX",
        '4' => "VISA",
        '5' => "MasterCard",
        '6' => "Discover",
        _ => "Card",
    };

    /// <summary>Month and four-digit year of a card, or false when they are not a valid date.</summary>
    public static bool TryExpiry(string month, string year, out int m, out int y)
    {
        y = int.TryParse(Digits(year), out var yy) ? (yy < 100 ? 2000 + yy : yy) : 0;
        m = int.TryParse(Digits(month), out var mm) ? mm : 0;
        return m >= 1 && m <= 12 && y >= 2000;
    }

    public static bool Expired(int month, int year, DateTime today) => new DateTime(year, month, 1).AddMonths(1) <= today;

    /// <summary>
    /// Why a new card is refused, or null when it is well formed and not expired.
    /// </summary>
    public static string Refusal(string number, string month, string year, string cvv, DateTime today)
    {
        var digits = Digits(number);
        if (!Luhn(digits))
            return "Invalid card number.";
        if (!TryExpiry(month, year, out var m, out var y) || Expired(m, y, today))
            return "The card has expired.";
        var code = Digits(cvv);
        if (code.Length < 3 || code.Length > 4)
            return "Invalid CVV.";
        return null;
    }

    /// <summary>Keeps a card for the customer (once per number and expiry).</summary>
    public static Card Keep(PortalState state, Customer customer, string holder, string number, string month, string year)
    {
        var digits = Digits(number);
        TryExpiry(month, year, out var m, out var y);
        var last4 = digits.Substring(Math.Max(0, digits.Length - 4));
        var existing = customer.Cards.FirstOrDefault(c => c.Last4 == last4 && c.ExpiryMonth == m.ToString("00") && c.ExpiryYear == y.ToString());
        if (existing != null)
            return existing;
        var card = new Card
        {
            Id = state.NextId(),
            HolderName = (holder ?? "").Trim(),
            Last4 = last4,
            Type = TypeOf(digits),
            ExpiryMonth = m.ToString("00"),
            ExpiryYear = y.ToString(),
            IsDefault = customer.Cards.Count == 0,
        };
        customer.Cards.Add(card);
        return card;
    }

    /// <summary>
    /// Takes a payment with the carddetails the app sent: a saved card (exitingcardid) or a new
    /// one, which is kept when saveCard is "1". Returns false, with a reason, when the card is
    /// refused; the card paid with is null for a payment of nothing.
    /// </summary>
    public static bool Pay(PortalState state, Customer customer, JObject details, double amount, out Card card, out string refusal)
    {
        card = null;
        refusal = null;
        if (amount <= 0)
            return true;
        if (details == null)
        {
            refusal = "No card details.";
            return false;
        }
        string S(string name) => details.GetValue(name, StringComparison.OrdinalIgnoreCase)?.ToString();
        var savedId = int.TryParse(S("exitingcardid"), out var id) ? id : 0;
        if (savedId > 0)
        {
            card = customer.Cards.FirstOrDefault(c => c.Id == savedId);
            if (card == null)
                refusal = "Card " + savedId + " is not on file.";
            else if (TryExpiry(card.ExpiryMonth, card.ExpiryYear, out var m, out var y) && Expired(m, y, state.Today))
                refusal = "The saved card has expired.";
            return refusal == null;
        }
        refusal = Refusal(S("cardnumber"), S("expiryMonth"), S("expiryYear"), S("cvv"), state.Today);
        if (refusal != null)
            return false;
        var save = S("saveCard");
        if (save == "1" || string.Equals(save, "true", StringComparison.OrdinalIgnoreCase))
            card = Keep(state, customer, S("cardholdername"), S("cardnumber"), S("expiryMonth"), S("expiryYear"));
        else
        {
            var digits = Digits(S("cardnumber"));
            card = new Card { Id = 0, HolderName = S("cardholdername"), Last4 = digits.Substring(digits.Length - 4), Type = TypeOf(digits) };
        }
        return true;
    }
}
