// Part of the stand-in portal (stubs/Server): invoices, saved cards, subscriptions, the account
// summary and paying outstanding invoices.
using System.Globalization;
using Newtonsoft.Json.Linq;
using StandInPortal.Data;
using StandInPortal.Portal;

namespace StandInPortal.Handlers;

/// <summary>
/// Billing. Paying marks the invoices paid on the portal; nothing is charged anywhere.
/// </summary>
public static class BillingHandlers
{
    public static void Register(Dispatcher d)
    {
        d.Add("getCustomerOutstandingInvoices", r => Invoices(r, r.Customer.Invoices.Where(Unpaid), true));
        d.Add("getCustomerInvoices", r =>
        {
            var search = (r.Str("search") ?? "").Trim();
            return Invoices(r, r.Customer.Invoices.Where(i => search.Length == 0 || (i.Number ?? "").Contains(search, StringComparison.OrdinalIgnoreCase) || (i.Items ?? "").Contains(search, StringComparison.OrdinalIgnoreCase)), false);
        });
        d.Add("getInvoicePdf", InvoicePdf);
        d.Add("getOutstandingPaymentList", r => r.Customer.Invoices.Where(Unpaid).OrderByDescending(i => Dates.Moment(i.Date))
            .Select(i => new { InvoiceNumber = i.Number, Amount = Due(i), i.Items, IsSelected = true }).ToList());
        d.Add("getCCCardDetailsList", r => r.Customer.Cards.Select(c => new
        {
            CardId = c.Id.ToString(CultureInfo.InvariantCulture),
            CardHoldersName = c.HolderName,
            DefaultCard = c.IsDefault ? "Yes" : "No",
            CardNumber = "XXXX XXXX XXXX " + c.Last4,
            ExpiryDate = c.ExpiryMonth + "/" + c.ExpiryYear,
        }).ToList());
        d.Add("getSubscriptionPlanDetails", Subscriptions);
        d.Add("getAccountSummaryDetails", AccountSummary);
        d.Add("getCustomerCardDetails", r => r.Customer.Cards.OrderByDescending(c => c.IsDefault).Select(c => Views.CardItem(r.State, r.Customer, c)).ToList());
        d.Add("deletePaymentCardDetails", DeleteCard);
        d.Add("saveCreditCard", SaveCard);
        d.Add("outstandingPayment", PayInvoices);
    }

    static bool Unpaid(Invoice i) => !string.Equals(i.Status, "Paid", StringComparison.OrdinalIgnoreCase);

    static double Due(Invoice i) => Math.Round(i.Amount - i.PaidAmount, 2);

    /// <summary>CustomerInvoicesModel rows, newest first; unpaid ones offer the pay tick.</summary>
    static object Invoices(PortalRequest r, IEnumerable<Invoice> invoices, bool ticked) => invoices.OrderByDescending(i => Dates.Moment(i.Date)).Select(i => new
    {
        InvoiceId = i.Id,
        InvoiceNumber = i.Number,
        InvoiceDate = Dates.Moment(i.Date),
        InvocideDisplayDate = Dates.DisplayDay(Dates.Moment(i.Date)),
        Amount = Unpaid(i) ? Due(i) : i.Amount,
        PaymentStatus = Unpaid(i) ? "Unpaid" : "Paid",
        ShowPayButton = Unpaid(i),
        IsSelected = ticked && Unpaid(i),
    }).ToList();

    static object InvoicePdf(PortalRequest r)
    {
        var invoice = r.Customer.Invoices.FirstOrDefault(i => i.Id == r.Int("invoiceId"));
        return invoice == null ? "" : r.Abs("/invoices/" + invoice.Id + ".pdf");
    }

    /// <summary>Recurring memberships (SubscriptionPlanModel).</summary>
    static object Subscriptions(PortalRequest r)
    {
        var c = r.Customer;
        return r.State.ActiveMemberships(c).Select(h => (held: h, plan: r.State.Membership(h.MembershipId)))
            .Where(x => x.plan != null).Select(x =>
            {
                var fee = x.plan.PaymentOptions.FirstOrDefault();
                var recurring = fee?.Recurring == true;
                return new
                {
                    ItemName = x.plan.Name,
                    Description = x.plan.Details,
                    ServiceType = "Membership",
                    PlanCode = "MEM-" + x.plan.Id,
                    PlanCost = fee?.Amount ?? x.plan.Price,
                    PlanDurationDays = 0,
                    PlanDurationMonths = x.plan.DurationMonths,
                    PlanDurationYears = 0,
                    NextBillDate = recurring ? Dates.DisplayDay(Dates.Day(x.held.EndDate)) : "",
                    SubscriptionType = recurring ? "Recurring" : "Fixed term",
                    Amount = fee?.Amount ?? x.plan.Price,
                    PaymentType = x.held.CardId != 0 ? "Card ending " + (c.Cards.FirstOrDefault(k => k.Id == x.held.CardId)?.Last4 ?? "") : "Invoice",
                };
            }).ToList();
    }

    /// <summary>The invoices of one year (AccountSummaryModel).</summary>
    static object AccountSummary(PortalRequest r)
    {
        var year = r.Int("year", r.State.Today.Year);
        return r.Customer.Invoices.Where(i => Dates.Moment(i.Date).Year == year).OrderBy(i => Dates.Moment(i.Date)).Select(i => new
        {
            InvoiceNumber = i.Number,
            InvoiceDate = Dates.DisplayDay(Dates.Moment(i.Date)),
            DueAmount = i.Amount,
            PaidAmount = i.PaidAmount,
            Balance = Due(i),
            IsSelected = true,
        }).ToList();
    }

    static object DeleteCard(PortalRequest r)
    {
        var c = r.Customer;
        var card = c.Cards.FirstOrDefault(k => k.Id == r.Int("cardId"));
        if (card == null)
            return "card not found";
        if (Views.CardBillsSubscription(r.State, c, card))
            return "This card pays an active subscription and cannot be deleted.";
        c.Cards.Remove(card);
        if (card.IsDefault && c.Cards.Count > 0)
            c.Cards[0].IsDefault = true;
        return "card deleted successfully";
    }

    /// <summary>Keeps a well-formed, unexpired card; false otherwise.</summary>
    static object SaveCard(PortalRequest r)
    {
        var c = r.Customer;
        if (CardPayments.Refusal(r.Str("cardnumber"), r.Str("expiryMonth"), r.Str("expiryYear"), r.Str("cvv"), r.State.Today) != null)
            return false;
        CardPayments.Keep(r.State, c, r.Str("cardholdername"), r.Str("cardnumber"), r.Str("expiryMonth"), r.Str("expiryYear"));
        return true;
    }

    /// <summary>
    /// Pays the named unpaid invoices with the card; answers a receipt number, or "" when an
    /// invoice is not the customer's unpaid one or the card is refused.
    /// </summary>
    static object PayInvoices(PortalRequest r)
    {
        var c = r.Customer;
        var ids = r.Ids("invoiceIds");
        var invoices = ids.Select(id => c.Invoices.FirstOrDefault(i => i.Id == id)).ToList();
        if (invoices.Count == 0 || invoices.Any(i => i == null || !Unpaid(i)))
            return "";
        var amount = Math.Round(invoices.Sum(Due), 2);
        if (!CardPayments.Pay(r.State, c, r.Token("carddetails") as JObject, amount, out var card, out _))
            return "";
        foreach (var i in invoices)
        {
            i.PaidAmount = i.Amount;
            i.Status = "Paid";
        }
        var receipt = "RCPT-" + r.State.NextId();
        if (r.State.Business.LoyaltyPointsPerDollar > 0)
            c.Loyalty.Add(new LoyaltyEntry { Date = Dates.Iso(r.State.Today), InvoiceNumber = string.Join(", ", invoices.Select(i => i.Number)), Points = (int)Math.Floor(amount * r.State.Business.LoyaltyPointsPerDollar), Status = "Earned" });
        c.EmailLog.Add(new EmailLogEntry
        {
            Id = r.State.NextId(),
            Type = "Email",
            Subject = "Payment received " + receipt,
            From = r.State.Business.Email,
            To = c.Email,
            Date = Dates.IsoMoment(r.State.Now),
            Status = "Delivered",
            Content = "<p>We received " + Views.Money(amount) + " for " + string.Join(", ", invoices.Select(i => i.Number)) + (card != null ? " (card ending " + card.Last4 + ")" : "") + ".</p>",
        });
        return receipt;
    }
}
