namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One entry of the answer of GetUpcomingAppointments. No page calls it, so no member is read.
    /// </summary>
    public class UpcomingAppointmentsItemModel
    {
    }
}
