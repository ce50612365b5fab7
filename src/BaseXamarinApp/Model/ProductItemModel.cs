using System.Collections.Generic;
using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A product as the product list shows it. The product page stores the customer's choices
    /// on the same instance (Size, Color, Custom, Quantity, IsPickupFromStore).
    /// </summary>
    public class ProductItemModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string CategoryName { get; set; }
        public string Description { get; set; }
        public double Price { get; set; }

        /// <summary>
        /// The price of one case, used when the product is bought by the case.
        /// </summary>
        public double CasePrice { get; set; }

        public double DeliveryPrice { get; set; }

        /// <summary>
        /// The product picture's address; the cart takes it as ImageName.
        /// </summary>
        public string ImageName { get; set; }

        public ImageSource ImageSource => ImageName;
        public bool ImageIsVisible { get; set; }
        public List<ProductImageModel> ProductImages { get; set; }

        /// <summary>
        /// The product page shows ProductImages in a carousel only when this is set.
        /// </summary>
        public bool HasMultipleImages { get; set; }

        /// <summary>
        /// The option sets, told apart by OptionFlag: "1" size, "2" color, "3" custom, other
        /// flags further custom sets.
        /// </summary>
        public List<ProductoptionModel> Productoptions { get; set; }

        /// <summary>
        /// The OptionFlags of the further custom option sets, in display order.
        /// </summary>
        public List<string> MoreCustomOptons { get; set; }

        public bool IsSizeExist { get; set; }
        public bool IsColorExist { get; set; }
        public bool IsCustomExist { get; set; }
        public string Size { get; set; }
        public string Color { get; set; }
        public string Custom { get; set; }
        public int Quantity { get; set; }

        /// <summary>
        /// 1, 2 and 3 mark the cart line as needing shipping. On the product page 2 lets the
        /// customer choose pickup from the store, 3 sets pickup with no choice, and 4 hides it.
        /// </summary>
        public int ShippingOption { get; set; }

        public bool IsPickupFromStore { get; set; }

        /// <summary>
        /// 1 when the portal keeps a stock count for the product.
        /// </summary>
        public int ManageInventory { get; set; }

        /// <summary>
        /// 1 limits an order to one piece, without asking the portal for stock.
        /// </summary>
        public int PurchaseLimit { get; set; }

        /// <summary>
        /// Above 0 when the product is also sold by the case.
        /// </summary>
        public int InventorySoldAs { get; set; }

        public int UnitsPerCase { get; set; }

        /// <summary>
        /// Set when the product was chosen as a class add-on.
        /// </summary>
        public bool IsAddOn { get; set; }

        public bool IsSelected { get; set; }

        /// <summary>
        /// Shows the row's BUY button.
        /// </summary>
        public bool IsBookEnabled { get; set; }

        public string RegularPriceDisplay { get; set; }
        public TextDecorations RegularPriceStrike { get; set; }

        /// <summary>
        /// Colour swatches shown on the product's row, e.g. "#FF0000".
        /// </summary>
        public string DisplayColor1 { get; set; }
        public string DisplayColor2 { get; set; }
        public string DisplayColor3 { get; set; }
        public bool IsDisplayColor1 { get; set; }
        public bool IsDisplayColor2 { get; set; }
        public bool IsDisplayColor3 { get; set; }

        public Color CellItemBorderColor { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
        public Color ItemSelectedBakgroundColor { get; set; }
        public Thickness ItemSelectedPadding { get; set; }
    }
}
