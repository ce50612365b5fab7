/*
 * Declares an appointment-location business type with no members of its own.
 */
namespace BaseXamarinApp.Business
{
    public class AppointmentLocationBusiness : IAppointmentLocationBusiness
    {
    }
}
