using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A gift card the customer can buy. FullName and Email are the customer's own, filled in as
    /// the recipient when the card is bought for themself.
    /// </summary>
    public class GiftCardItemModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Details { get; set; }
        public decimal Amount { get; set; }
        public string Image { get; set; }
        public ImageSource ImageSource => Image;
        public string FullName { get; set; }
        public string Email { get; set; }
        public bool IsSelected { get; set; }
        public Color CellItemBorderColor { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
        public Color ItemSelectedBakgroundColor { get; set; }
        public Thickness ItemSelectedPadding { get; set; }
    }
}
