using System.Collections.Generic;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A category of packages, shown as a collapsible group of the package list; the packages are
    /// the list's items.
    /// </summary>
    public class PackageGroupModel : List<PackageItemModel>
    {
        public PackageGroupModel(string groupName, bool expanded)
        {
            GroupName = groupName;
            Expanded = expanded;
        }

        public string GroupName { get; set; }
        public bool Expanded { get; set; }

        /// <summary>
        /// The number of packages in the group, kept by the list page even while the group is
        /// collapsed and holds none of them.
        /// </summary>
        public int GroupCount { get; set; }

        /// <summary>
        /// The group header's text, e.g. "Spa (3)".
        /// </summary>
        public string GroupNameCount => GroupName + " (" + GroupCount + ")";
    }
}
