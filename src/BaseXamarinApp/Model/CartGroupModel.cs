using System.Collections.ObjectModel;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One group of cart lines, shown under a header in the cart; the lines are the collection's
    /// items.
    /// </summary>
    public class CartGroupModel : ObservableCollection<CartModel>
    {
        public CartGroupModel(string groupName, string groupImage)
        {
            GroupName = groupName;
            GroupImage = groupImage;
        }

        public string GroupName { get; set; }

        /// <summary>
        /// The header's title; the header shows it in title case.
        /// </summary>
        public string GroupDisplayName => GroupName;

        /// <summary>
        /// A glyph of the icon font shown in the header, not an image path.
        /// </summary>
        public string GroupImage { get; set; }

        /// <summary>
        /// Sum of the lines' ProductTotalPrice.
        /// </summary>
        public double GroupTotal { get; set; }

        /// <summary>
        /// Sum of the lines' DeliveryPrice.
        /// </summary>
        public double GroupShippingPrice { get; set; }
    }
}
