using System.Collections.Generic;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A category of memberships, shown as a collapsible group of the membership list; the
    /// memberships are the list's items.
    /// </summary>
    public class MembershipGroupModel : List<MembershipItemModel>
    {
        public MembershipGroupModel(string groupName, bool expanded)
        {
            GroupName = groupName;
            Expanded = expanded;
        }

        public string GroupName { get; set; }
        public bool Expanded { get; set; }

        /// <summary>
        /// The number of memberships in the group, kept by the list page even while the group is
        /// collapsed and holds none of them.
        /// </summary>
        public int GroupCount { get; set; }

        /// <summary>
        /// The group header's text, e.g. "Gold (3)".
        /// </summary>
        public string GroupNameCount => GroupName + " (" + GroupCount + ")";
    }
}
