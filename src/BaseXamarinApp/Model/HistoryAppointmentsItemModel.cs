namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One entry of the answer of GetHistoryAppointments. No page calls it, so no member is read.
    /// </summary>
    public class HistoryAppointmentsItemModel
    {
    }
}
