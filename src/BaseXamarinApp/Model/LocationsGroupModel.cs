using System.Collections.Generic;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A group of the business's locations, shown as a collapsible group of the location list;
    /// the locations are the list's items.
    /// </summary>
    public class LocationsGroupModel : List<LocationDetailModel>
    {
        public LocationsGroupModel(string groupId, string groupName, bool expanded)
        {
            GroupId = groupId;
            GroupName = groupName;
            Expanded = expanded;
        }

        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public bool Expanded { get; set; }

        /// <summary>
        /// The number of locations in the group, kept by the list page even while the group is
        /// collapsed and holds none of them.
        /// </summary>
        public int GroupCount { get; set; }

        /// <summary>
        /// The group header's text, e.g. "Texas (3)".
        /// </summary>
        public string GroupNameCount => GroupName + " (" + GroupCount + ")";
    }
}
