using System.Collections.Generic;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A group of slots under one header of the older slot list; the slots are the list's items.
    /// </summary>
    public class AppointmentSlotModel : List<AppointmentSlotItemModel>
    {
        public string GroupName { get; set; }
    }
}
