namespace BaseXamarinApp.Business
{
    /// <summary>
    /// Registered with the container; no page calls anything on it.
    /// </summary>
    public interface IAppointmentLocationBusiness
    {
    }
}
