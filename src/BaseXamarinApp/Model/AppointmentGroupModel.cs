using System.Collections.Generic;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A category of services, shown as a collapsible group of the appointment list; the services
    /// are the list's items.
    /// </summary>
    public class AppointmentGroupModel : List<AppointmentItemModel>
    {
        public AppointmentGroupModel(int groupId, string groupName, string image, bool expanded)
        {
            GroupId = groupId;
            GroupName = groupName;
            Image = image;
            Expanded = expanded;
        }

        public int GroupId { get; set; }

        public string GroupName { get; set; }

        /// <summary>
        /// Also the image of a service add-on's cart line when the add-on's AddonItemId equals
        /// GroupId.
        /// </summary>
        public string Image { get; set; }

        public bool Expanded { get; set; }

        /// <summary>
        /// The number of services in the group, kept by the list page even while the group is
        /// collapsed and holds none of them.
        /// </summary>
        public int FoodCount { get; set; }

        /// <summary>
        /// The group header's text, e.g. "Hair (3)".
        /// </summary>
        public string TitleWithItemCount => GroupName + " (" + FoodCount + ")";

        /// <summary>
        /// The header text of the page's own group template.
        /// </summary>
        public string Key => GroupName;
    }
}
