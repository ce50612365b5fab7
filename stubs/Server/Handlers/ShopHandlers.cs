// Part of the stand-in portal (stubs/Server): memberships, packages, products with options and
// stock, and gift cards.
using System.Globalization;
using Newtonsoft.Json.Linq;
using StandInPortal.Data;
using StandInPortal.Portal;

namespace StandInPortal.Handlers;

/// <summary>
/// Shop reads. Stock is the product's inventory records, which orders draw down.
/// </summary>
public static class ShopHandlers
{
    public static void Register(Dispatcher d)
    {
        d.Add("getMembershipList", MembershipList);
        d.Add("getMembershipPaymentOptions", MembershipPaymentOptions);
        d.Add("getPackageList", PackageList);
        d.Add("getPackagePaymentOptions", PackagePaymentOptions);
        d.Add("getProductList", ProductList);
        d.Add("getProductById", r =>
        {
            _ = r.Customer;
            var product = r.State.Product(r.Int("productId"));
            return product == null ? null : ProductItem(r, product);
        });
        d.Add("getInventoryByOption", Inventory);
        d.Add("getGiftCardList", r =>
        {
            var c = r.Customer;
            return r.Data.GiftCards.Select(g => new { g.Id, g.Name, g.Details, Amount = (decimal)g.Amount, Image = r.Abs(g.Image), FullName = Views.FullName(c), c.Email, IsSelected = false }).ToList();
        });
    }

    static string Category(List<Category> categories, int id) => categories.FirstOrDefault(c => c.Id == id)?.Name ?? "Other";

    static object Items(PortalState state, List<IncludedItem> items) => items.Select(i => new
    {
        ItemId = i.ItemId.ToString(CultureInfo.InvariantCulture),
        i.Name,
        i.ItemType,
        i.Quantity,
        QuantityNotAvailable = i.ItemType == "product" && state.Product(i.ItemId) is { ManageInventory: 1 } p && p.Inventory.Sum(x => x.Quantity) < i.Quantity,
    }).ToList();

    /// <summary>The memberships grouped by category (MembershipGroupModel).</summary>
    static object MembershipList(PortalRequest r)
    {
        _ = r.Customer;
        var state = r.State;
        return state.Data.Memberships.GroupBy(m => m.CategoryId).Select(g => new
        {
            GroupName = Category(state.Data.MembershipCategories, g.Key),
            Expanded = false,
            GroupCount = g.Count(),
            Items = g.Select(m => new
            {
                m.Id,
                m.Name,
                m.Type,
                m.Details,
                Image = r.Abs(m.Image),
                ImageIsVisible = !string.IsNullOrEmpty(m.Image),
                Price = (decimal)m.Price,
                m.Duration,
                m.Expiration,
                PaymentOptionType = m.PaymentOptions.Count > 1 ? 1 : 0,
                m.SignupType,
                m.NoOfMembers,
                m.NoOfAdditionalMembers,
                m.AllowMemberRegistration,
                AssociatedItemList = Items(state, m.Items),
                MembershipLocationModelList = m.LocationIds.Select(state.Location).Where(l => l != null).Select(l => new { LocationName = l.Name, IsSelected = false }).ToList(),
                IsSelected = false,
            }).ToList(),
        }).ToList();
    }

    /// <summary>The membership's fee rows (MemberhipPaymentModel).</summary>
    static object MembershipPaymentOptions(PortalRequest r)
    {
        _ = r.Customer;
        var m = r.State.Membership(r.Int("membershipId")) ?? throw new PortalError(404, "Unknown membership " + r.Str("membershipId") + ".");
        return m.PaymentOptions.Select(o => new
        {
            o.Id,
            o.Title,
            Plan = o.Plan ?? "",
            Price = (decimal)o.Amount,
            PricePlusRegFee = o.RegistrationFee > 0 ? Views.Money(o.Amount + o.RegistrationFee) + " (incl. " + Views.Money(o.RegistrationFee) + " registration fee)" : Views.Money(o.Amount),
            IsAdditionalPayment = o.RegistrationFee > 0,
            IsSelected = false,
        }).ToList();
    }

    /// <summary>The packages grouped by category (PackageGroupModel).</summary>
    static object PackageList(PortalRequest r)
    {
        _ = r.Customer;
        var state = r.State;
        return state.Data.Packages.GroupBy(p => p.CategoryId).Select(g => new
        {
            GroupName = Category(state.Data.PackageCategories, g.Key),
            Expanded = false,
            GroupCount = g.Count(),
            Items = g.Select(p => new
            {
                p.Id,
                p.Name,
                Category = Category(state.Data.PackageCategories, p.CategoryId),
                p.Details,
                Image = r.Abs(p.Image),
                Price = (decimal)p.Price,
                p.Duration,
                p.Expiration,
                PaymentOptionType = p.PaymentOptions.Count > 1 ? 1 : 0,
                p.AllowMemberRegistration,
                PackageLocationModelList = p.LocationIds.Select(state.Location).Where(l => l != null).Select(l => new { LocationId = l.Id, LocationName = l.Name, IsSelected = false }).ToList(),
                AssociatedItemList = Items(state, p.Items),
                IsSelected = false,
            }).ToList(),
        }).ToList();
    }

    static object PackagePaymentOptions(PortalRequest r)
    {
        _ = r.Customer;
        var p = r.State.Package(r.Int("packageId")) ?? throw new PortalError(404, "Unknown package " + r.Str("packageId") + ".");
        return p.PaymentOptions.Select(o => new
        {
            o.Id,
            o.Title,
            PaymentType = o.PaymentType ?? o.Title,
            Amount = (decimal)o.Amount,
            IsInstallmentPayment = o.Installment,
            InstallmentAmount = (decimal)o.InstallmentAmount,
            o.NoOfInstallments,
            IsSelected = false,
        }).ToList();
    }

    /// <summary>The products grouped by category (ProductGroupModel).</summary>
    static object ProductList(PortalRequest r)
    {
        _ = r.Customer;
        return r.Data.ProductCategories.Select(cat => new
        {
            GroupId = cat.Id,
            GroupName = cat.Name,
            Expanded = false,
            Items = r.Data.Products.Where(p => p.CategoryId == cat.Id).Select(p => ProductItem(r, p)).ToList(),
        }).Where(g => g.Items.Count > 0).Select(g => new { g.GroupId, g.GroupName, g.Expanded, GroupCount = g.Items.Count, g.Items }).ToList();
    }

    /// <summary>A product (ProductItemModel) with its option sets.</summary>
    public static object ProductItem(PortalRequest r, Product p)
    {
        var colors = p.OptionSets.FirstOrDefault(s => s.Flag == "2")?.Options ?? new List<ProductOption>();
        var inStock = p.ManageInventory != 1 || p.Inventory.Any(i => i.Quantity > 0);
        var custom = p.OptionSets.Where(s => s.Flag != "1" && s.Flag != "2" && s.Flag != "3").ToList();
        return new
        {
            p.Id,
            p.Name,
            CategoryName = r.Data.ProductCategories.FirstOrDefault(c => c.Id == p.CategoryId)?.Name,
            p.Description,
            p.Price,
            p.CasePrice,
            p.DeliveryPrice,
            ImageName = r.Abs(p.Images.FirstOrDefault()),
            ImageIsVisible = p.Images.Count > 0,
            ProductImages = (p.Images.Count > 0 ? p.Images : new List<string> { "noimage.png" }).Select(i => new { SourceImage = i.StartsWith('/') ? r.Abs(i) : i }).ToList(),
            HasMultipleImages = p.Images.Count > 1,
            Productoptions = p.OptionSets.Select(s => new
            {
                OptionFlag = s.Flag,
                s.Title,
                CustomOptionSequence = Math.Max(0, custom.IndexOf(s) + 1),
                Options = s.Options.Select(o => new { OptionId = o.Id, OptionName = o.Name, OptionDescription = o.Description, OptionSurcharge = o.Surcharge }).ToList(),
            }).ToList(),
            MoreCustomOptons = custom.Select(s => s.Flag).ToList(),
            IsSizeExist = p.OptionSets.Any(s => s.Flag == "1"),
            IsColorExist = p.OptionSets.Any(s => s.Flag == "2"),
            IsCustomExist = p.OptionSets.Any(s => s.Flag == "3"),
            Quantity = 0,
            p.ShippingOption,
            IsPickupFromStore = p.ShippingOption == 3,
            p.ManageInventory,
            p.PurchaseLimit,
            InventorySoldAs = p.CasePrice > 0 && p.UnitsPerCase > 1 ? 1 : 0,
            p.UnitsPerCase,
            IsAddOn = false,
            IsSelected = false,
            IsBookEnabled = inStock,
            RegularPriceDisplay = Views.Money(p.Price),
            DisplayColor1 = colors.ElementAtOrDefault(0)?.Name,
            DisplayColor2 = colors.ElementAtOrDefault(1)?.Name,
            DisplayColor3 = colors.ElementAtOrDefault(2)?.Name,
            IsDisplayColor1 = colors.Count > 0,
            IsDisplayColor2 = colors.Count > 1,
            IsDisplayColor3 = colors.Count > 2,
        };
    }

    /// <summary>
    /// The stock record (InventoryByOptionModel) of the option combination asked for: the one
    /// whose options are exactly the chosen ones; 0 and 0 when there is none.
    /// </summary>
    static object Inventory(PortalRequest r)
    {
        _ = r.Customer;
        var product = r.State.Product(r.Int("ProductId"));
        if (product == null)
            return new { InvenotryId = 0, InvenotryQuanity = 0 };
        var chosen = (r.Token("Options") as JArray ?? new JArray()).OfType<JObject>()
            .Select(o => int.TryParse(o.GetValue("OptionId", StringComparison.OrdinalIgnoreCase)?.ToString(), out var id) ? id : 0)
            .Where(id => id != 0).OrderBy(id => id).ToList();
        var record = product.Inventory.FirstOrDefault(i => i.OptionIds.OrderBy(x => x).SequenceEqual(chosen));
        if (record == null)
            return new { InvenotryId = 0, InvenotryQuanity = 0 };
        var inCarts = r.Data.Carts.Where(l => CartPricing.ItemType(l.Model) == "product" && CartPricing.I(l.Model, "InventoryId") == record.Id && l.CustomerId != r.Customer.Id)
            .Sum(l => Checkout.Units(product, l.Model));
        return new { InvenotryId = record.Id, InvenotryQuanity = Math.Max(0, record.Quantity - inCarts) };
    }
}
