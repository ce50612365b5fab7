// Part of the stand-in portal (stubs/Server): the customer's cart: adding, listing, changing
// and emptying lines, codes, shipping, policies and checkout.
using Newtonsoft.Json.Linq;
using StandInPortal.Data;
using StandInPortal.Portal;
using static StandInPortal.Portal.CartPricing;

namespace StandInPortal.Handlers;

/// <summary>
/// Cart requests. A new line is priced by the portal and refused, with the message the pages look
/// for, when it repeats a line ("DUPLICATE"), mixes payment types ("PAYMENT"), or mixes a
/// deal-site service with other items ("GROUPON SERVICE ITEM CANNOT BE ADDED TO CART").
/// "getCartItems" lists the lines for the cart page and "deleteCartItem" removes one.
/// </summary>
public static class CartHandlers
{
    static readonly string[] KnownTypes = { "appointments", "class", "membership", "package", "product", "giftcard" };

    public static void Register(Dispatcher d)
    {
        d.Add("getCartCount", r => r.State.Cart(r.Customer.Id).Count);
        d.Add("deleteAllCartItems", r =>
        {
            var c = r.Customer;
            r.Data.Carts.RemoveAll(l => l.CustomerId == c.Id);
            return true;
        });
        d.Add("savetoCart", Save);
        d.Add("getCartItems", Items);
        d.Add("deleteCartItem", r => Remove(r, r.Customer, r.Int("cartId")));
        d.Add("modifyCartItemQuantity", ChangeQuantity);
        d.Add("getInstoreCreditAmount", r => r.Customer.InstoreCredit);
        d.Add("getShippingPrice", r =>
        {
            var (price, tax) = Shipping(r.State, r.State.Cart(r.Customer.Id));
            return new { ShippingPrice = price, ShippingTax = tax, ExpediteFee = 0.0 };
        });
        d.Add("getPromoCodeCoupon", r =>
        {
            var x = Code(r, "1");
            return new { x.Amount, x.ItemNames, x.Message };
        });
        d.Add("getGrouponCodeCouponValue", r =>
        {
            var x = Code(r, "2");
            return new { x.GrouponId, x.Amount, x.Message };
        });
        d.Add("getGiftCardCoupon", r => new { Code(r, "3").Amount });
        d.Add("getReferralCodeCoupon", r => new { Code(r, "4").Amount });
        d.Add("getCancellationAndShippingPolicy", r =>
        {
            _ = r.Customer;
            return new { CancelTextUrl = r.Abs("/policies/cancellation"), ShippingPolicyTextUrl = r.Abs("/policies/shipping") };
        });
        d.Add("completeOrder", Checkout.PlaceOrder);
    }

    static CouponResult Code(PortalRequest r, string type)
    {
        var c = r.Customer;
        return Evaluate(r.State, c, r.Str("code"), r.Str("type") ?? type, r.State.Cart(c.Id));
    }

    static object Answer(string message, int cartId = 0) => new { message, cartId = cartId == 0 ? "0" : cartId.ToString() };

    /// <summary>Adds a line: "Cart added" (or "Cart item updated" for more of a product) and its id.</summary>
    static object Save(PortalRequest r)
    {
        var state = r.State;
        var c = r.Customer;
        var m = (JObject)r.Body.DeepClone();
        foreach (var name in new[] { "requestType", "apiUsername", "apiKey" })
            m.Remove(name);
        var type = ItemType(m);
        if (!KnownTypes.Contains(type))
            throw new PortalError(400, "Unknown ItemType \"" + S(m, "ItemType") + "\".");
        if (type == "giftcard")
            m["ItemType"] = "giftCard";
        Fill(r, c, m);
        var cart = state.Cart(c.Id);

        var isDeal = S(m, "IsGroupOnService") == "1";
        var parentIsDeal = IsAddOn(m) && Parent(r, c, m) is { } parent && S(parent.Model, "IsGroupOnService") == "1";
        if (!parentIsDeal && ((isDeal && cart.Any(l => !IsAddOn(l.Model) && I(l.Model, "ItemId") != I(m, "ItemId")))
            || (!isDeal && cart.Any(l => S(l.Model, "IsGroupOnService") == "1"))))
            return Answer("Groupon service item cannot be added to cart with other items.");

        var kind = PaymentKind(state, m);
        if (cart.Any(l => PaymentKind(state, l.Model) != kind))
            return Answer("Payment type " + kind + " cannot be mixed with the other payment types in the cart.");

        var key = DuplicateKey(m);
        if (key != null && cart.Any(l => DuplicateKey(l.Model) == key))
            return Answer("Duplicate: this item is already in the cart.");

        if (type == "product")
        {
            var product = state.Product(I(m, "ItemId"));
            var same = cart.FirstOrDefault(l => ProductKey(l.Model) == ProductKey(m));
            var wanted = Checkout.Units(product, m) + (same == null ? 0 : Checkout.Units(product, same.Model));
            var left = StockLeft(state, product, I(m, "InventoryId"), c.Id);
            if (left >= 0 && wanted > left)
                return Answer("Out of stock: only " + left + " left.");
            if (same != null)
            {
                same.Model["Quantity"] = I(same.Model, "Quantity") + I(m, "Quantity");
                Fill(r, c, same.Model);
                return Answer("Cart item updated", same.Id);
            }
        }

        if (type == "appointments" && !IsAddOn(m) && SlotOf(m) is { } slot)
        {
            var service = state.Service(I(m, "ItemId"));
            var planner = new SlotPlanner(state);
            var staffId = SlotPlanner.StaffIdOf(S(m, "ResourceId"));
            var free = staffId != 0 ? planner.CanBook(service, I(m, "LocationId"), state.Staff(staffId), slot) : planner.FreeStaff(service, I(m, "LocationId"), slot) != null;
            if (!free)
                return Answer("Slot not available: " + Dates.Display(slot) + " has just been taken.");
        }

        if (type == "class" && S(m, "WaitlistStart") != "1")
        {
            var cls = state.Class(I(m, "ItemId"));
            var sessions = (S(m, "ClassSessionId") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => int.TryParse(x.Trim(), out var id) ? id : 0);
            if (sessions.Any(id => cls.Sessions.Any(s => s.Id == id) && ClassHandlers.Taken(state, cls, id, false) >= cls.Seats))
                return Answer("Class full: no seats left in the session.");
        }

        var line = new CartLine { Id = state.NextId(), CustomerId = c.Id, Model = m, AddedAt = Dates.IsoMoment(state.Now) };
        m["Id"] = line.Id;
        state.Data.Carts.Add(line);
        return Answer("Cart added", line.Id);
    }

    /// <summary>Stock left of a record for a customer (others' carts hold theirs); -1 for unlimited.</summary>
    static int StockLeft(PortalState state, Product product, int inventoryId, int customerId)
    {
        if (product == null || product.ManageInventory != 1)
            return -1;
        var record = product.Inventory.FirstOrDefault(i => i.Id == inventoryId) ?? (product.Inventory.Count == 1 ? product.Inventory[0] : null);
        if (record == null)
            return -1;
        var held = state.Data.Carts.Where(l => l.CustomerId != customerId && ItemType(l.Model) == "product" && I(l.Model, "InventoryId") == record.Id).Sum(l => Checkout.Units(product, l.Model));
        return Math.Max(0, record.Quantity - held);
    }

    /// <summary>
    /// The cart's lines grouped by item type (CartGroupModel: GroupName, GroupTotal,
    /// GroupShippingPrice, Items), as the app's CartModel.
    /// </summary>
    static object Items(PortalRequest r)
    {
        var c = r.Customer;
        var names = new Dictionary<string, string>
        {
            ["appointments"] = "Appointments", ["class"] = "Classes", ["membership"] = "Memberships",
            ["package"] = "Packages", ["product"] = "Products", ["giftcard"] = "Gift Cards",
        };
        return r.State.Cart(c.Id).GroupBy(l => ItemType(l.Model)).OrderBy(g => Array.IndexOf(KnownTypes, g.Key)).Select(g => new
        {
            GroupName = names.TryGetValue(g.Key, out var name) ? name : g.Key,
            GroupImage = "",
            GroupTotal = Math.Round(g.Sum(l => D(l.Model, "ProductTotalPrice")), 2),
            GroupShippingPrice = Math.Round(g.Sum(l => D(l.Model, "DeliveryPrice") * Math.Max(1, I(l.Model, "Quantity"))), 2),
            Items = g.Select(l => l.Model).ToList(),
        }).ToList();
    }

    /// <summary>Removes a line and the add-on lines that belong to it.</summary>
    static bool Remove(PortalRequest r, Customer c, int cartId)
    {
        var removed = r.Data.Carts.RemoveAll(l => l.CustomerId == c.Id && l.Id == cartId);
        r.Data.Carts.RemoveAll(l => l.CustomerId == c.Id && I(l.Model, "ParentCartId") == cartId && cartId != 0);
        return removed > 0;
    }

    /// <summary>"cart updated", or why not; 0 or less removes the line.</summary>
    static object ChangeQuantity(PortalRequest r)
    {
        var c = r.Customer;
        var line = r.Data.Carts.FirstOrDefault(l => l.CustomerId == c.Id && l.Id == r.Int("cartId"));
        if (line == null)
            return "cart item not found";
        var quantity = r.Int("quantity");
        if (quantity <= 0)
        {
            Remove(r, c, line.Id);
            return "cart updated";
        }
        var m = line.Model;
        if (ItemType(m) == "appointments" && SlotOf(m) != null && quantity != 1)
            return "A booked slot is for one appointment.";
        if (ItemType(m) == "product")
        {
            var product = r.State.Product(I(m, "ItemId"));
            var units = Checkout.Units(product, m) / Math.Max(1, I(m, "Quantity")) * quantity;
            var left = StockLeft(r.State, product, I(m, "InventoryId"), c.Id);
            if (left >= 0 && units > left)
                return "Only " + left + " left in stock.";
            if (product?.PurchaseLimit == 1 && quantity > 1)
                return "Only one of this product per order.";
        }
        m["Quantity"] = quantity;
        Fill(r, c, m);
        return "cart updated";
    }
}
