using System.Collections.Generic;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A category of products, shown as a collapsible group of the product list; the products
    /// are the list's items.
    /// </summary>
    public class ProductGroupModel : List<ProductItemModel>
    {
        public ProductGroupModel(int groupId, string groupName, bool expanded)
        {
            GroupId = groupId;
            GroupName = groupName;
            Expanded = expanded;
        }

        public int GroupId { get; set; }
        public string GroupName { get; set; }
        public bool Expanded { get; set; }

        /// <summary>
        /// The number of products in the group, kept by the list page even while the group is
        /// collapsed and holds none of them.
        /// </summary>
        public int GroupCount { get; set; }

        /// <summary>
        /// The group header's text, e.g. "Shirts (3)".
        /// </summary>
        public string GroupNameCount => GroupName + " (" + GroupCount + ")";
    }
}
