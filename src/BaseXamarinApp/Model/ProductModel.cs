/*
 * Describes one product as a sqlite-net table row, with fields for pricing, tax, sale and
 * alternate prices, membership cost, downloads, shipping dimensions and cart links. Properties
 * marked [Ignore] get no column, so they hold only values set in memory; every other public
 * property is stored in a column of the same name.
 */
using System;
using SQLite;

namespace BaseXamarinApp.Model {
  public class ProductModel {
    /// <summary>
    /// With AutoIncrement, SQLite assigns the row id on insert, so a new object can be inserted
    /// with Id left at 0.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    public int Id {
      get;
      set;
    }
    public DateTimeOffset Created_AtColumn {
      get;
      set;
    }
    public DateTimeOffset Updated_AtColumn {
      get;
      set;
    }
    public int ProviderId {
      get;
      set;
    }
    public string Image {
      get;
      set;
    }
    public string Name {
      get;
      set;
    }
    public string Description {
      get;
      set;
    }
    public decimal Cost {
      get;
      set;
    }
    public decimal Tax {
      get;
      set;
    }
    /// <summary>
    /// Item_Tax and Tax_Rate are not stored, so after a row is saved and read back they are 0; only
    /// Tax persists.
    /// </summary>
    [Ignore]
    public decimal Item_Tax {
      get;
      set;
    }
    [Ignore]
    public decimal Tax_Rate {
      get;
      set;
    }
    public decimal ProvidedCost {
      get;
      set;
    }
    public decimal FutureCost {
      get;
      set;
    }
    public int ETAorDays {
      get;
      set;
    }
    public int isDeleted {
      get;
      set;
    }
    public int itemId {
      get;
      set;
    }
    public string cartItemId {
      get;
      set;
    }
    /// <summary>
    /// Each AsString property is ignored while its int counterpart (Stripe_Metadata_ID, BridazoID)
    /// is stored, so only the int value survives a trip through the database.
    /// </summary>
    [Ignore]
    public string StripeMetaDataIDAsString {
      get;
      set;
    }
    public int Stripe_Metadata_ID {
      get;
      set;
    }
    [Ignore]
    public string BridazoIDAsString {
      get;
      set;
    }
    public int BridazoID {
      get;
      set;
    }
    public string StripeJson {
      get;
      set;
    }
    public int ModifierMin {
      get;
      set;
    }
    public int ModifierMax {
      get;
      set;
    }
    public string ColorKey {
      get;
      set;
    }
    public int IsNotVisible {
      get;
      set;
    }
    public string ItemType {
      get;
      set;
    }
    /// <summary>
    /// BeginDate and EndDate are stored as text, unlike ActiveBegin and ActiveEnd, which are
    /// DateTime columns; nothing in this class converts between the two forms.
    /// </summary>
    public string BeginDate {
      get;
      set;
    }
    public string EndDate {
      get;
      set;
    }
    public decimal ProvidedSalePrice {
      get;
      set;
    }
    public decimal SalePrice {
      get;
      set;
    }
    public decimal SalePriceWithTax {
      get;
      set;
    }
    public int IsActive {
      get;
      set;
    }
    public DateTime ActiveBegin {
      get;
      set;
    }
    public DateTime ActiveEnd {
      get;
      set;
    }
    public string AlternatePriceType {
      get;
      set;
    }
    public decimal AlternateProvidedCost {
      get;
      set;
    }
    public decimal AlternateCostPlusTax {
      get;
      set;
    }
    public decimal AlternateSalePriceWithTax {
      get;
      set;
    }
    public string AlternativePriceTypeColor {
      get;
      set;
    }
    public string MembershipMessage {
      get;
      set;
    }
    public decimal MembershipCost {
      get;
      set;
    }
    public decimal MembershipTax {
      get;
      set;
    }
    public string DownloadableFileName {
      get;
      set;
    }
    public string DownloadableFile { get; set; }
    public string VideoUrl { get; set; }

    public string UPC { get; set; }
    public string MerchantSKU { get; set; }
    public string DorvevexSKU { get; set; }
    public string Courier { get; set; }
    public string TrackingUrl { get; set; }
    public decimal Length { get; set; }
    public decimal Width { get; set; }
    public decimal Height { get; set; }
    /// <summary>
    /// Weight is an int while Length, Width and Height are decimal, so it can hold whole units
    /// only.
    /// </summary>
    public int Weight { get; set; }
    public decimal Price { get; set; }
    public decimal CompareAtPrice { get; set; }
    public decimal WholeSalePrice { get; set; }
    public decimal Cost_Plus_Tax { get; set; }
  }
}
