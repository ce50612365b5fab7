namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One entry of the answer of ScheduleAppointmentPOST and ScheduleAppointmentWithNoSlotPOST. No
    /// page calls them, so no member is read.
    /// </summary>
    public class ScheduleAppointmentItemModel
    {
    }
}
