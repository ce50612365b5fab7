// Part of the stand-in portal (stubs/Server): prices cart lines from the catalogue, checks a new
// line against the cart, values codes and sums the cart.
using Newtonsoft.Json.Linq;
using StandInPortal.Data;

namespace StandInPortal.Portal;

/// <summary>
/// The portal, not the app, decides what a line costs: each line's Price, ProductTotalPrice,
/// DeliveryPrice and flags are set here from the catalogue and the customer's memberships and
/// packages; the app's own numbers are only used to tell a case from a single item.
/// </summary>
public static class CartPricing
{
    public static string S(JObject m, string name) => m.GetValue(name, StringComparison.OrdinalIgnoreCase)?.Type is JTokenType.Null or null ? null : m.GetValue(name, StringComparison.OrdinalIgnoreCase).ToString();

    public static int I(JObject m, string name) => int.TryParse(S(m, name), out var v) ? v : (double.TryParse(S(m, name), System.Globalization.NumberStyles.Float, Dates.Inv, out var d) ? (int)d : 0);

    public static double D(JObject m, string name) => double.TryParse(S(m, name), System.Globalization.NumberStyles.Float, Dates.Inv, out var v) ? v : 0;

    public static bool B(JObject m, string name) => string.Equals(S(m, name), "true", StringComparison.OrdinalIgnoreCase) || S(m, name) == "1";

    public static string ItemType(JObject m) => (S(m, "ItemType") ?? "").Trim().ToLowerInvariant();

    public static bool IsAddOn(JObject m) => B(m, "IsAddOn");

    /// <summary>The slot of an appointment line, or null for one without a slot.</summary>
    public static DateTime? SlotOf(JObject m) => Dates.TryMoment(S(m, "APISlotName") ?? S(m, "Slot"), out var slot) ? slot : null;

    static double Round(double value) => Math.Round(value, 2, MidpointRounding.AwayFromZero);

    /// <summary>Sets the portal's values on a line the app sent.</summary>
    public static void Fill(PortalRequest r, Customer customer, JObject m)
    {
        var state = r.State;
        var quantity = Math.Max(1, I(m, "Quantity"));
        m["Quantity"] = quantity;
        m["CustomerId"] = customer.Id;
        m["ProviderId"] = state.Business.ProviderId;
        foreach (var flag in new[] { "IsService", "IsClass", "IsProduct", "IsMembership", "IsPackage", "IsGiftCard" })
            m[flag] = false;
        m["PayLaterOption"] = false;
        m["PackageName"] = null;
        m["MembershipName"] = null;
        m["MemberShipDiscountedPrice"] = 0.0;
        m["IsGroupOnService"] = "0";
        if (S(m, "ParentCartId") == null)
            m["ParentCartId"] = "0";
        double unit = 0, delivery = 0;
        switch (ItemType(m))
        {
            case "appointments":
                unit = PriceAppointment(r, customer, m);
                break;
            case "class":
                unit = PriceClass(r, customer, m);
                break;
            case "membership":
                unit = PriceMembership(r, m);
                break;
            case "package":
                unit = PricePackage(r, m);
                break;
            case "product":
                (unit, delivery) = PriceProduct(r, customer, m);
                break;
            case "giftcard":
                var card = state.GiftCard(I(m, "ItemId"));
                unit = card?.Amount ?? 0;
                m["ItemName"] = card?.Name ?? S(m, "ItemName");
                m["ImageName"] = r.Abs(card?.Image);
                m["IsGiftCard"] = true;
                break;
        }
        m["Price"] = Round(unit);
        m["DeliveryPrice"] = Round(delivery);
        m["ProductTotalPrice"] = Round(unit * quantity);
        var discount = 0.0;
        if (m["MembershipName"]?.Type == JTokenType.String)
        {
            var held = state.ActiveMemberships(customer).Select(h => state.Membership(h.MembershipId)).Where(x => x != null).OrderByDescending(x => x.ServiceDiscountPercent).First();
            discount = Round(unit * quantity * held.ServiceDiscountPercent / 100);
        }
        m["MemberShipDiscountedPrice"] = discount;
    }

    static double PriceAppointment(PortalRequest r, Customer customer, JObject m)
    {
        var state = r.State;
        if (IsAddOn(m))
        {
            var parent = ParentService(r, customer, m);
            var addOn = parent?.AddOns.FirstOrDefault(a => a.Id == I(m, "addonId")) ?? parent?.AddOns.FirstOrDefault(a => a.Type == "service" && a.ItemId == I(m, "ItemId"));
            var target = state.Service(addOn?.ItemId ?? I(m, "ItemId"));
            m["ItemName"] = addOn?.Name ?? target?.Name ?? S(m, "ItemName");
            m["ImageName"] = r.Abs(target?.Image);
            return addOn?.Price ?? target?.Price ?? 0;
        }
        var service = state.Service(I(m, "ItemId")) ?? throw new PortalError(404, "Unknown service " + S(m, "ItemId") + ".");
        m["ItemName"] = service.Name;
        m["ImageName"] = r.Abs(service.Image);
        m["IsService"] = true;
        m["PayLaterOption"] = service.PayLater;
        m["IsGroupOnService"] = service.GrouponRequired ? "1" : "0";
        m["LocationName"] = state.Location(I(m, "LocationId"))?.Name ?? S(m, "LocationName");
        var staff = state.Staff(SlotPlanner.StaffIdOf(S(m, "ResourceId")));
        if (staff != null)
            m["ResourceName"] = staff.Name;
        var deposit = B(m, "initialDeposit") || (S(m, "PaymentOption") ?? "").Contains("deposit", StringComparison.OrdinalIgnoreCase);
        var unit = !service.ShowPrice ? 0 : deposit && service.AllowDeposit ? service.Deposit : service.Price;
        if (deposit && service.AllowDeposit)
            m["initialDeposit"] = true;
        unit += Math.Max(0, I(m, "AdditionalPersonmaxallow")) * service.AdditionalPersonPrice;
        if (Redeemable(state, customer, m, "service", service.Id) is { } package)
            m["PackageName"] = package;
        else if (!service.GrouponRequired && unit > 0 && state.ActiveMemberships(customer).Select(h => state.Membership(h.MembershipId)).Any(x => x != null && x.ServiceDiscountPercent > 0))
            m["MembershipName"] = state.ActiveMemberships(customer).Select(h => state.Membership(h.MembershipId)).Where(x => x != null).OrderByDescending(x => x.ServiceDiscountPercent).First().Name;
        return unit;
    }

    static double PriceClass(PortalRequest r, Customer customer, JObject m)
    {
        var state = r.State;
        var cls = state.Class(I(m, "ItemId")) ?? throw new PortalError(404, "Unknown class " + S(m, "ItemId") + ".");
        m["ItemName"] = cls.Name;
        m["ImageName"] = r.Abs(cls.Image);
        m["IsClass"] = true;
        m["PayLaterOption"] = cls.PayLater;
        m["LocationName"] = state.Location(cls.LocationId)?.Name;
        m["ResourceName"] = state.Staff(cls.StaffId)?.Name;
        if (S(m, "WaitlistStart") == "1")
            return 0;
        var unit = cls.DiscountedPrice > 0 ? cls.DiscountedPrice : cls.Price;
        var optionId = m["ClassPaymentOptionModel"] is JObject chosen ? I(chosen, "Id") : 0;
        var option = cls.PaymentOptions.FirstOrDefault(o => o.Id == optionId);
        if (option != null && option.Amount > 0)
            unit = option.Installment && option.InstallmentAmount > 0 ? option.InstallmentAmount : option.Amount;
        if (Redeemable(state, customer, m, "class", cls.Id) is { } package)
            m["PackageName"] = package;
        return unit;
    }

    static double PriceMembership(PortalRequest r, JObject m)
    {
        var membership = r.State.Membership(I(m, "ItemId")) ?? throw new PortalError(404, "Unknown membership " + S(m, "ItemId") + ".");
        m["ItemName"] = membership.Name;
        m["ImageName"] = r.Abs(membership.Image);
        m["IsMembership"] = true;
        m["SignupType"] = membership.SignupType;
        var additional = (S(m, "AdditionalmemberIds") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (additional.Length > 0 && string.IsNullOrWhiteSpace(S(m, "IncludedmemberIds")))
            return additional.Length * membership.AdditionalMemberPrice;
        var fee = membership.PaymentOptions.FirstOrDefault();
        return (fee?.Amount > 0 ? fee.Amount : membership.Price) + (fee?.RegistrationFee ?? 0);
    }

    static double PricePackage(PortalRequest r, JObject m)
    {
        var package = r.State.Package(I(m, "ItemId")) ?? throw new PortalError(404, "Unknown package " + S(m, "ItemId") + ".");
        m["ItemName"] = package.Name;
        m["ImageName"] = r.Abs(package.Image);
        m["IsPackage"] = true;
        var optionId = m["PackagePaymentOptionModel"] is JObject chosen ? I(chosen, "Id") : 0;
        var option = package.PaymentOptions.FirstOrDefault(o => o.Id == optionId);
        if (option != null && option.Installment && option.InstallmentAmount > 0)
            return option.InstallmentAmount;
        return option?.Amount > 0 ? option.Amount : package.Price;
    }

    static (double unit, double delivery) PriceProduct(PortalRequest r, Customer customer, JObject m)
    {
        var product = r.State.Product(I(m, "ItemId")) ?? throw new PortalError(404, "Unknown product " + S(m, "ItemId") + ".");
        m["ItemName"] = product.Name;
        m["ImageName"] = r.Abs(product.Images.FirstOrDefault());
        m["IsProduct"] = true;
        var surcharge = 0.0;
        if (m["Options"] is JArray options)
            foreach (var chosen in options.OfType<JObject>())
            {
                var option = product.OptionSets.SelectMany(o => o.Options).FirstOrDefault(o => o.Id == I(chosen, "OptionId"));
                surcharge += option?.Surcharge ?? 0;
            }
        var unit = product.Price;
        if (product.CasePrice > 0 && Math.Abs(D(m, "Price") - (product.CasePrice + surcharge)) < 0.01)
            unit = product.CasePrice;
        if (IsAddOn(m))
        {
            var parent = ParentAddOns(r, customer, m).FirstOrDefault(a => a.Type == "product" && a.ItemId == product.Id);
            if (parent != null)
                unit = parent.Price;
        }
        var shipped = product.ShippingOption is >= 1 and <= 3;
        m["IsShippingProductsAvaialble"] = shipped ? "1" : "0";
        if (product.ShippingOption == 3)
            m["IsPickUpfromStore"] = true;
        if (!shipped)
            m["IsPickUpfromStore"] = false;
        var delivery = shipped && !B(m, "IsPickUpfromStore") ? product.DeliveryPrice : 0;
        return (unit + surcharge, delivery);
    }

    /// <summary>The cart line an add-on line belongs to.</summary>
    public static CartLine Parent(PortalRequest r, Customer customer, JObject m)
    {
        var parentId = I(m, "ParentCartId");
        return parentId == 0 ? null : r.State.Data.Carts.FirstOrDefault(l => l.Id == parentId && l.CustomerId == customer.Id);
    }

    static Service ParentService(PortalRequest r, Customer customer, JObject m)
    {
        var parent = Parent(r, customer, m);
        return parent != null && ItemType(parent.Model) == "appointments" ? r.State.Service(I(parent.Model, "ItemId")) : null;
    }

    static IEnumerable<AddOn> ParentAddOns(PortalRequest r, Customer customer, JObject m)
    {
        var parent = Parent(r, customer, m);
        if (parent == null)
            return Enumerable.Empty<AddOn>();
        return ItemType(parent.Model) switch
        {
            "appointments" => r.State.Service(I(parent.Model, "ItemId"))?.AddOns ?? new List<AddOn>(),
            "class" => r.State.Class(I(parent.Model, "ItemId"))?.AddOns ?? new List<AddOn>(),
            _ => Enumerable.Empty<AddOn>(),
        };
    }

    /// <summary>
    /// The name of the customer's package a line redeems, when the line names one that covers
    /// the item and still has some left.
    /// </summary>
    static string Redeemable(PortalState state, Customer customer, JObject m, string itemType, int itemId)
    {
        var enrollmentId = I(m, "PackageEnrollmentId");
        if (enrollmentId == 0)
            return null;
        var held = customer.Packages.FirstOrDefault(p => p.Id == enrollmentId);
        var item = held?.Items.FirstOrDefault(i => (I(m, "PackageItemId") == 0 || i.Id == I(m, "PackageItemId")) && i.ItemType == itemType && i.ItemId == itemId);
        if (item == null || item.Quantity - item.Used <= 0)
            return null;
        return state.Package(held.PackageId)?.Name;
    }

    /// <summary>"Full", "Installment" or "Recurring": how a line is paid.</summary>
    public static string PaymentKind(PortalState state, JObject m)
    {
        switch (ItemType(m))
        {
            case "membership":
                return state.Membership(I(m, "ItemId"))?.PaymentOptions.Any(o => o.Recurring) == true ? "Recurring" : "Full";
            case "package":
                var packageOption = m["PackagePaymentOptionModel"] is JObject p ? state.Package(I(m, "ItemId"))?.PaymentOptions.FirstOrDefault(o => o.Id == I(p, "Id")) : null;
                return packageOption?.Installment == true ? "Installment" : "Full";
            case "class":
                var classOption = m["ClassPaymentOptionModel"] is JObject c ? state.Class(I(m, "ItemId"))?.PaymentOptions.FirstOrDefault(o => o.Id == I(c, "Id")) : null;
                return classOption?.Installment == true ? "Installment" : classOption?.Recurring == true ? "Recurring" : "Full";
            default:
                return "Full";
        }
    }

    /// <summary>
    /// What makes two lines the same booking or purchase, so the second is a duplicate; null
    /// for lines that may repeat.
    /// </summary>
    public static string DuplicateKey(JObject m)
    {
        if (IsAddOn(m))
            return null;
        var member = I(m, "MemberId").ToString(Dates.Inv);
        return ItemType(m) switch
        {
            "appointments" => "a|" + I(m, "ItemId") + "|" + member + "|" + (SlotOf(m)?.ToString("s") ?? "noslot"),
            "class" => "c|" + I(m, "ItemId") + "|" + member + "|" + (S(m, "ClassSessionId") ?? ""),
            "membership" => "m|" + I(m, "ItemId") + "|" + member + "|" + (S(m, "IncludedmemberIds") ?? "") + "|" + (S(m, "AdditionalmemberIds") ?? ""),
            "package" => "p|" + I(m, "ItemId") + "|" + member,
            "giftcard" => "g|" + I(m, "ItemId") + "|" + (S(m, "GiftCardToEmail") ?? "").Trim().ToLowerInvariant(),
            _ => null,
        };
    }

    /// <summary>Products are merged: the same product, options and parent add to the quantity.</summary>
    public static string ProductKey(JObject m)
    {
        if (ItemType(m) != "product")
            return null;
        var options = m["Options"] is JArray a ? string.Join(",", a.OfType<JObject>().Select(o => I(o, "OptionId")).OrderBy(x => x)) : "";
        return I(m, "ItemId") + "|" + I(m, "InventoryId") + "|" + options + "|" + (S(m, "ParentCartId") ?? "0") + "|" + B(m, "IsPickUpfromStore");
    }

    /// <summary>Shipping charge and its tax for the shipped products of the lines.</summary>
    public static (double price, double tax) Shipping(PortalState state, IEnumerable<CartLine> lines)
    {
        var shipped = lines.Where(l => ItemType(l.Model) == "product" && S(l.Model, "IsShippingProductsAvaialble") == "1" && !B(l.Model, "IsPickUpfromStore")).ToList();
        if (shipped.Count == 0)
            return (0, 0);
        var price = Round(state.Business.FlatShippingFee + shipped.Sum(l => D(l.Model, "DeliveryPrice") * Math.Max(1, I(l.Model, "Quantity"))));
        return (price, Round(price * state.Business.ShippingTaxRate));
    }

    public static CartTotals Totals(PortalState state, List<CartLine> lines, CouponResult coupon)
    {
        var subtotal = Round(lines.Sum(l => D(l.Model, "ProductTotalPrice")));
        var packages = Round(lines.Where(l => !string.IsNullOrEmpty(S(l.Model, "PackageName"))).Sum(l => D(l.Model, "ProductTotalPrice")));
        var memberships = Round(lines.Where(l => !string.IsNullOrEmpty(S(l.Model, "MembershipName"))).Sum(l => D(l.Model, "MemberShipDiscountedPrice")));
        var (shipping, tax) = Shipping(state, lines);
        var before = Math.Max(0, subtotal - packages - memberships);
        // A gift card pays what is due, shipping and its tax included; other codes come off the items.
        var off = Math.Min(coupon?.Coupon?.Kind == "giftcard" ? before + shipping + tax : before, coupon?.Amount ?? 0);
        return new CartTotals(subtotal, packages, memberships, Round(off), shipping, tax, Round(Math.Max(0, before + shipping + tax - off)));
    }

    /// <summary>
    /// Checks a code against the cart. type: "1" promotion, "2" deal-site voucher, "3" gift
    /// card, "4" referral code.
    /// </summary>
    public static CouponResult Evaluate(PortalState state, Customer customer, string code, string type, List<CartLine> lines)
    {
        var kind = type switch { "1" => "promo", "2" => "dealsite", "3" => "giftcard", "4" => "referral", _ => "" };
        var result = new CouponResult();
        var coupon = string.IsNullOrWhiteSpace(code) ? null : state.Data.Coupons.FirstOrDefault(c => c.Kind == kind && string.Equals(c.Code, code.Trim(), StringComparison.OrdinalIgnoreCase));
        if (coupon == null)
        {
            result.Message = kind switch
            {
                "promo" => "Invalid promotion code.",
                "dealsite" => "Invalid Groupon code.",
                "giftcard" => "Invalid gift card.",
                "referral" => "Invalid referral code.",
                _ => "Invalid code type.",
            };
            return result;
        }
        result.Coupon = coupon;
        if (!string.IsNullOrEmpty(coupon.Expires) && Dates.Day(coupon.Expires) < state.Today)
        {
            result.Message = "This code expired on " + Dates.DisplayDay(Dates.Day(coupon.Expires)) + ".";
            return result;
        }
        var payable = lines.Where(l => string.IsNullOrEmpty(S(l.Model, "PackageName"))).ToList();
        double Net(CartLine l) => D(l.Model, "ProductTotalPrice") - D(l.Model, "MemberShipDiscountedPrice");
        switch (kind)
        {
            case "promo":
                var eligible = payable.Where(l => coupon.ItemTypes.Count == 0 || coupon.ItemTypes.Contains(ItemType(l.Model), StringComparer.OrdinalIgnoreCase)).Where(l => Net(l) > 0).ToList();
                if (eligible.Count == 0)
                {
                    result.Message = "Promotion " + coupon.Code + " does not apply to the items in your cart.";
                    return result;
                }
                var sum = eligible.Sum(Net);
                result.Amount = Round(coupon.Percent > 0 ? sum * coupon.Percent / 100 : Math.Min(coupon.Amount, sum));
                result.ItemNames = string.Join(", ", eligible.Select(l => S(l.Model, "ItemName")).Distinct());
                result.Message = "Promotion " + coupon.Code + " applied.";
                break;
            case "dealsite":
                if (coupon.Used)
                {
                    result.Message = "Groupon code " + coupon.Code + " has already been redeemed.";
                    return result;
                }
                var voucherLines = payable.Where(l => ItemType(l.Model) == "appointments" && !IsAddOn(l.Model) && I(l.Model, "ItemId") == coupon.ServiceId).ToList();
                if (voucherLines.Count == 0)
                {
                    result.Message = "Groupon code " + coupon.Code + " is not for a service in your cart.";
                    return result;
                }
                result.Amount = Round(Math.Min(coupon.Amount, voucherLines.Sum(Net)));
                result.GrouponId = coupon.Id;
                result.ItemNames = string.Join(", ", voucherLines.Select(l => S(l.Model, "ItemName")).Distinct());
                result.Message = "Groupon code " + coupon.Code + " applied successfully.";
                break;
            case "giftcard":
                result.Amount = Round(Math.Max(0, Math.Min(coupon.Balance, Totals(state, lines, null).Total)));
                result.Message = result.Amount > 0 ? "Gift card applied." : "This gift card has no balance left.";
                break;
            case "referral":
                if (coupon.OwnerCustomerId == customer.Id)
                {
                    result.Message = "You cannot use your own referral code.";
                    return result;
                }
                result.Amount = Round(Math.Min(coupon.Amount, Math.Max(0, payable.Sum(Net))));
                result.Message = result.Amount > 0 ? "Referral code applied." : "Nothing in the cart to apply the referral code to.";
                break;
        }
        return result;
    }
}
