using System.Collections.Generic;
using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A package as the package list shows it. The booking pages pass the same instance along and
    /// store the customer's choices on it (the Selected... members).
    /// </summary>
    public class PackageItemModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public string Details { get; set; }
        public string Image { get; set; }
        public ImageSource ImageSource => Image;
        public decimal Price { get; set; }
        public string Duration { get; set; }
        public string Expiration { get; set; }

        public int PaymentOptionType { get; set; }

        /// <summary>
        /// The customer may buy for family members; otherwise only for themself.
        /// </summary>
        public bool AllowMemberRegistration { get; set; }

        public List<PackageLocationModel> PackageLocationModelList { get; set; }

        /// <summary>
        /// The items the package includes; the cart takes them as PackageItemList.
        /// </summary>
        public List<AssociatedItemModel> AssociatedItemList { get; set; }

        public bool IsSelected { get; set; }
        public PackageLocationModel SelectedLocationModel { get; set; }
        public PackagePaymentModel SelectedPaymentModel { get; set; }
        public List<FamilyMembersModel> SelectedPersonModel { get; set; }
        public Color CellItemBorderColor { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
        public Color ItemSelectedBakgroundColor { get; set; }
        public Thickness ItemSelectedPadding { get; set; }
    }
}
