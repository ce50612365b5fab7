using System.Collections.Generic;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A group of providers whose slots the new booking process shows together under one header.
    /// </summary>
    public class AppointmentProviderGroupModel
    {
        /// <summary>
        /// Sent as the resourceId of the group's slot request.
        /// </summary>
        public int GroupId { get; set; }

        public string GroupName { get; set; }

        /// <summary>
        /// The search bar's placeholder; blank gives "Select/Search Provider".
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Filled by the slots page with the slots loaded so far, not sent by the portal.
        /// </summary>
        public List<CommonSlotModel> CommonSlotModelList { get; set; }
    }
}
