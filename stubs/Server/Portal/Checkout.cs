// Part of the stand-in portal (stubs/Server): turns a customer's cart into an order ("completeOrder"):
// books the appointments and classes, issues the memberships, packages and gift cards, takes the
// products from stock, and records the payment on the portal's own invoice.
using Newtonsoft.Json.Linq;
using StandInPortal.Data;
using static StandInPortal.Portal.CartPricing;

namespace StandInPortal.Portal;

/// <summary>
/// Places the order. The answer is the invoice number; "" when the order cannot be placed (empty
/// cart, a slot or stock taken meanwhile, a deal-site service without its voucher) and "0" when
/// the card is refused, which is what the app's checkout pages expect.
/// </summary>
public static class Checkout
{
    public static string PlaceOrder(PortalRequest r)
    {
        var state = r.State;
        var customer = r.Customer;
        var lines = state.Cart(customer.Id);
        if (lines.Count == 0)
            return "";
        // A cart of classes only, one with no payment option ("0"), is not paid in the app
        // (its cart page skips billing): it is placed as for pay later.
        var payLater = r.Flag("payLater") || (lines.All(l => ItemType(l.Model) == "class") && lines.Any(l => S(l.Model, "PaymentOption") == "0"));
        var codes = r.Token("couponcodes") as JObject;
        var coupon = codes == null || string.IsNullOrWhiteSpace(S(codes, "code")) ? null : Evaluate(state, customer, S(codes, "code"), S(codes, "type"), lines);
        if (coupon != null && coupon.Amount <= 0)
            coupon = null;
        if (lines.Any(l => S(l.Model, "IsGroupOnService") == "1") && coupon?.GrouponId is null or 0)
            return "";
        var totals = Totals(state, lines, coupon);
        // An amount sent below the total is what the cart's in-store credit leaves to pay; the
        // credit pays the difference, and an order it does not cover is refused.
        var details = r.Token("carddetails") as JObject;
        var credit = details != null && double.TryParse(S(details, "amount"), System.Globalization.NumberStyles.Float, Dates.Inv, out var sent) ? Math.Round(Math.Max(0, totals.Total - sent), 2) : 0;
        if (credit > customer.InstoreCredit)
            return "";
        totals = totals with { Total = Math.Round(totals.Total - credit, 2) };
        if (!StockSuffices(state, lines))
            return "";

        // The customer's own lines hold their slots; take them out before booking.
        state.Data.Carts.RemoveAll(l => l.CustomerId == customer.Id);
        var planner = new SlotPlanner(state);
        if (!SlotsStillFree(state, planner, lines))
        {
            state.Data.Carts.AddRange(lines);
            return "";
        }
        Card card = null;
        if (!payLater && !CardPayments.Pay(state, customer, r.Token("carddetails") as JObject, totals.Total, out card, out _))
        {
            state.Data.Carts.AddRange(lines);
            return "0";
        }

        var invoice = new Invoice
        {
            Id = state.NextId(),
            Number = state.NextInvoiceNumber(),
            Date = Dates.IsoMoment(state.Now),
            Amount = totals.Total,
            PaidAmount = payLater ? 0 : totals.Total,
            Status = payLater && totals.Total > 0 ? "Unpaid" : "Paid",
            InstoreCredit = credit,
            Items = string.Join(", ", lines.Select(l => S(l.Model, "ItemName") + (I(l.Model, "Quantity") > 1 ? " x" + I(l.Model, "Quantity") : ""))),
        };
        customer.Invoices.Add(invoice);
        var order = new Order
        {
            Id = state.NextId(),
            CustomerId = customer.Id,
            InvoiceId = invoice.Id,
            Date = invoice.Date,
            Lines = lines.Select(l => (JObject)l.Model.DeepClone()).ToList(),
            Total = totals.Total,
            Discount = totals.PackageDiscount + totals.MembershipDiscount + totals.CouponDiscount,
            Shipping = totals.Shipping + totals.ShippingTax,
            PayLater = payLater,
            CardId = card?.Id ?? 0,
            CouponCode = coupon?.Coupon.Code,
            BillingAddressId = int.TryParse((r.Token("carddetails") as JObject)?.GetValue("selectedBillingAddress", StringComparison.OrdinalIgnoreCase)?.ToString(), out var billing) ? billing : 0,
        };
        state.Data.Orders.Add(order);

        Fulfil(r, planner, customer, lines, invoice, card);

        if (coupon != null)
        {
            if (coupon.Coupon.Kind == "giftcard")
                coupon.Coupon.Balance = Math.Round(Math.Max(0, coupon.Coupon.Balance - totals.CouponDiscount), 2);
            if (coupon.Coupon.Kind == "dealsite")
                coupon.Coupon.Used = true;
        }
        customer.InstoreCredit = Math.Round(customer.InstoreCredit - credit, 2);
        if (invoice.PaidAmount > 0 && state.Business.LoyaltyPointsPerDollar > 0)
            customer.Loyalty.Add(new LoyaltyEntry { Date = Dates.Iso(state.Today), InvoiceNumber = invoice.Number, Points = (int)Math.Floor(invoice.PaidAmount * state.Business.LoyaltyPointsPerDollar), Status = "Earned" });
        customer.EmailLog.Add(new EmailLogEntry
        {
            Id = state.NextId(),
            Type = "Email",
            Subject = "Your order " + invoice.Number,
            From = state.Business.Email,
            To = customer.Email,
            Date = Dates.IsoMoment(state.Now),
            Status = "Delivered",
            Content = "<p>Thank you for your order.</p><p>" + System.Net.WebUtility.HtmlEncode(invoice.Items) + "</p><p>Total: " + totals.Total.ToString("C2", System.Globalization.CultureInfo.GetCultureInfo("en-US")) + (payLater ? " (to pay later)" : "") + "</p>",
        });
        return invoice.Number;
    }

    static bool StockSuffices(PortalState state, List<CartLine> lines)
    {
        foreach (var group in lines.Where(l => ItemType(l.Model) == "product" && I(l.Model, "InventoryId") > 0).GroupBy(l => (I(l.Model, "ItemId"), I(l.Model, "InventoryId"))))
        {
            var product = state.Product(group.Key.Item1);
            var record = product?.Inventory.FirstOrDefault(i => i.Id == group.Key.Item2);
            if (product?.ManageInventory == 1 && record != null && record.Quantity < group.Sum(l => Units(product, l.Model)))
                return false;
        }
        return true;
    }

    /// <summary>Units a product line takes from stock: a case counts its units.</summary>
    public static int Units(Product product, JObject m)
    {
        var quantity = Math.Max(1, I(m, "Quantity"));
        var isCase = product.CasePrice > 0 && product.UnitsPerCase > 1 && Math.Abs(D(m, "Price") - product.CasePrice - SurchargeOf(product, m)) < 0.01;
        return isCase ? quantity * product.UnitsPerCase : quantity;
    }

    static double SurchargeOf(Product product, JObject m) => m["Options"] is JArray options
        ? options.OfType<JObject>().Sum(o => product.OptionSets.SelectMany(s => s.Options).FirstOrDefault(x => x.Id == I(o, "OptionId"))?.Surcharge ?? 0)
        : 0;

    static bool SlotsStillFree(PortalState state, SlotPlanner planner, List<CartLine> lines)
    {
        var taken = new List<(int staff, DateTime from, DateTime to)>();
        foreach (var line in lines.Where(l => ItemType(l.Model) == "appointments" && !IsAddOn(l.Model)))
        {
            var slot = SlotOf(line.Model);
            var service = state.Service(I(line.Model, "ItemId"));
            if (slot == null || service == null)
                continue;
            var staff = state.Staff(SlotPlanner.StaffIdOf(S(line.Model, "ResourceId")));
            var candidates = staff != null ? new List<Staff> { staff } : planner.EligibleStaff(service, I(line.Model, "LocationId"));
            var free = candidates.FirstOrDefault(s => planner.CanBook(service, I(line.Model, "LocationId"), s, slot.Value)
                && !taken.Any(t => t.staff == s.Id && t.from < slot.Value.AddMinutes(service.Duration) && slot.Value < t.to));
            if (free == null)
                return false;
            taken.Add((free.Id, slot.Value, slot.Value.AddMinutes(service.Duration)));
            line.Model["ResourceId"] = free.Id.ToString();
            line.Model["ResourceName"] = free.Name;
        }
        return true;
    }

    static void Fulfil(PortalRequest r, SlotPlanner planner, Customer customer, List<CartLine> lines, Invoice invoice, Card card)
    {
        var state = r.State;
        var booked = new Dictionary<int, Appointment>();
        foreach (var line in lines.Where(l => !IsAddOn(l.Model)))
        {
            var m = line.Model;
            switch (ItemType(m))
            {
                case "appointments":
                    BookAppointment(state, customer, line, invoice, booked);
                    break;
                case "class":
                    EnrollClass(state, customer, m, invoice);
                    break;
                case "membership":
                    IssueMembership(state, customer, m, invoice, card);
                    break;
                case "package":
                    IssuePackage(state, customer, m, invoice);
                    break;
                case "product":
                    TakeStock(state, m);
                    break;
                case "giftcard":
                    IssueGiftCard(state, customer, m);
                    break;
            }
        }
        foreach (var line in lines.Where(l => IsAddOn(l.Model)))
        {
            var m = line.Model;
            if (ItemType(m) == "product")
            {
                TakeStock(state, m);
                continue;
            }
            if (ItemType(m) == "appointments" && booked.TryGetValue(I(m, "ParentCartId"), out var parent))
            {
                var service = state.Service(parent.ServiceId);
                var addOn = service?.AddOns.FirstOrDefault(a => a.Id == I(m, "addonId")) ?? service?.AddOns.FirstOrDefault(a => a.Type == "service" && a.ItemId == I(m, "ItemId"));
                parent.AddOnIds.Add(addOn?.Id ?? I(m, "addonId"));
                parent.Duration += addOn?.Duration ?? 0;
                parent.Price += D(m, "ProductTotalPrice");
            }
        }
    }

    static void BookAppointment(PortalState state, Customer customer, CartLine line, Invoice invoice, Dictionary<int, Appointment> booked)
    {
        var m = line.Model;
        var service = state.Service(I(m, "ItemId"));
        if (service == null)
            return;
        var slot = SlotOf(m);
        var held = UseFromPackage(customer, m, "service", service.Id);
        var count = slot == null ? Math.Max(1, I(m, "Quantity")) : 1;
        for (var i = 0; i < count; i++)
        {
            var appointment = new Appointment
            {
                Id = state.NextId(),
                CustomerId = customer.Id,
                MemberId = I(m, "MemberId"),
                ServiceId = service.Id,
                LocationId = I(m, "LocationId") != 0 ? I(m, "LocationId") : service.LocationIds.FirstOrDefault(),
                StaffId = SlotPlanner.StaffIdOf(S(m, "ResourceId")),
                Date = slot == null ? "" : Dates.Iso(slot.Value.Date),
                Time = slot == null ? "" : Dates.Hhmm(slot.Value.TimeOfDay),
                Duration = service.Duration,
                Status = slot == null ? "unscheduled" : "booked",
                InvoiceId = invoice.Id,
                Price = D(m, "Price"),
                AdditionalPersons = I(m, "AdditionalPersonmaxallow"),
                PackageEnrollmentId = held?.Id ?? 0,
            };
            state.Data.Appointments.Add(appointment);
            booked[line.Id] = appointment;
        }
        if (B(m, "initialDeposit") && service.Price > D(m, "Price"))
            customer.Invoices.Add(new Invoice
            {
                Id = state.NextId(),
                Number = state.NextInvoiceNumber(),
                Date = Dates.IsoMoment(state.Now),
                Amount = Math.Round((service.Price - D(m, "Price")) * count, 2),
                Status = "Unpaid",
                Items = "Final payment: " + service.Name,
            });
    }

    static void EnrollClass(PortalState state, Customer customer, JObject m, Invoice invoice)
    {
        var cls = state.Class(I(m, "ItemId"));
        if (cls == null)
            return;
        var sessionIds = (S(m, "ClassSessionId") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(x => int.TryParse(x, out var id) ? id : 0).Where(id => cls.Sessions.Any(s => s.Id == id)).ToList();
        if (sessionIds.Count == 0)
            sessionIds = cls.Sessions.Where(s => Dates.Day(s.Date) >= state.Today).Select(s => s.Id).ToList();
        UseFromPackage(customer, m, "class", cls.Id);
        foreach (var sessionId in sessionIds)
            state.Data.ClassEnrollments.Add(new ClassEnrollment
            {
                Id = state.NextId(),
                CustomerId = customer.Id,
                MemberId = I(m, "MemberId"),
                ClassId = cls.Id,
                SessionId = sessionId,
                WaitList = S(m, "WaitlistStart") == "1",
                InvoiceId = invoice.Id,
            });
    }

    static List<int> IdList(string text) => (text ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
        .Select(x => int.TryParse(x, out var id) ? id : -1).Where(id => id >= 0).ToList();

    static void IssueMembership(PortalState state, Customer customer, JObject m, Invoice invoice, Card card)
    {
        var membership = state.Membership(I(m, "ItemId"));
        if (membership == null)
            return;
        var included = IdList(S(m, "IncludedmemberIds"));
        var additional = IdList(S(m, "AdditionalmemberIds"));
        if (included.Count == 0 && additional.Count > 0)
        {
            var existing = customer.Memberships.LastOrDefault(h => h.MembershipId == membership.Id && h.Status == "Active");
            if (existing != null)
            {
                existing.AdditionalMemberIds.AddRange(additional.Except(existing.AdditionalMemberIds));
                return;
            }
        }
        if (included.Count == 0)
            included.Add(I(m, "MemberId"));
        customer.Memberships.Add(new HeldMembership
        {
            Id = state.NextId(),
            MembershipId = membership.Id,
            MemberIds = included,
            AdditionalMemberIds = additional,
            StartDate = Dates.Iso(state.Today),
            EndDate = Dates.Iso(state.Today.AddMonths(Math.Max(1, membership.DurationMonths))),
            Status = "Active",
            InvoiceId = invoice.Id,
            CardId = card?.Id ?? 0,
        });
        if (string.IsNullOrEmpty(customer.MemberId))
            customer.MemberId = "M-" + customer.Id;
    }

    static void IssuePackage(PortalState state, Customer customer, JObject m, Invoice invoice)
    {
        var package = state.Package(I(m, "ItemId"));
        if (package == null)
            return;
        customer.Packages.Add(new HeldPackage
        {
            Id = state.NextId(),
            PackageId = package.Id,
            MemberId = I(m, "MemberId"),
            PurchaseDate = Dates.Iso(state.Today),
            ExpiryDate = Dates.Iso(state.Today.AddMonths(Math.Max(1, package.ExpirationMonths))),
            InvoiceId = invoice.Id,
            Items = package.Items.Select(i => new HeldPackageItem { Id = state.NextId(), ItemId = i.ItemId, ItemType = i.ItemType, Name = i.Name, Quantity = i.Quantity }).ToList(),
        });
        foreach (var item in package.Items.Where(i => i.ItemType == "product"))
        {
            var record = state.Product(item.ItemId)?.Inventory.FirstOrDefault();
            if (record != null && state.Product(item.ItemId).ManageInventory == 1)
                record.Quantity = Math.Max(0, record.Quantity - item.Quantity);
        }
    }

    static void TakeStock(PortalState state, JObject m)
    {
        var product = state.Product(I(m, "ItemId"));
        var record = product?.Inventory.FirstOrDefault(i => i.Id == I(m, "InventoryId"));
        if (product?.ManageInventory == 1 && record != null)
            record.Quantity = Math.Max(0, record.Quantity - Units(product, m));
    }

    static void IssueGiftCard(PortalState state, Customer customer, JObject m)
    {
        var card = state.GiftCard(I(m, "ItemId"));
        if (card == null)
            return;
        for (var i = 0; i < Math.Max(1, I(m, "Quantity")); i++)
        {
            var id = state.NextId();
            var code = "GC-" + id.ToString("D6");
            state.Data.Coupons.Add(new Coupon { Id = id, Code = code, Kind = "giftcard", Balance = card.Amount });
            var to = string.IsNullOrWhiteSpace(S(m, "GiftCardToEmail")) ? customer.Email : S(m, "GiftCardToEmail").Trim();
            customer.EmailLog.Add(new EmailLogEntry
            {
                Id = state.NextId(),
                Type = "Email",
                Subject = card.Name + " for " + (S(m, "GiftCardToName") ?? to),
                From = state.Business.Email,
                To = to,
                Date = Dates.IsoMoment(state.Now),
                Status = "Delivered",
                Content = "<p>" + System.Net.WebUtility.HtmlEncode(S(m, "GiftCardGreetingMessage") ?? "") + "</p><p>Gift card code: <b>" + code + "</b>, value " + card.Amount.ToString("C2", System.Globalization.CultureInfo.GetCultureInfo("en-US")) + "</p>",
            });
        }
    }

    /// <summary>Counts one use of the package a line redeems.</summary>
    static HeldPackage UseFromPackage(Customer customer, JObject m, string itemType, int itemId)
    {
        if (string.IsNullOrEmpty(S(m, "PackageName")))
            return null;
        var held = customer.Packages.FirstOrDefault(p => p.Id == I(m, "PackageEnrollmentId"));
        var item = held?.Items.FirstOrDefault(i => (I(m, "PackageItemId") == 0 || i.Id == I(m, "PackageItemId")) && i.ItemType == itemType && i.ItemId == itemId);
        if (item == null || item.Used >= item.Quantity)
            return null;
        item.Used++;
        return held;
    }
}
