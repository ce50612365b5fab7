using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    /// <summary>
    /// Appointment data calls used by the booking pages. Pages get an instance through App.Resolve
    /// and pass it on to the next page.
    /// </summary>
    public interface IAppointmentBusiness
    {
        #region Appointment

        /// <summary>
        /// The string id parameters are sent on unchanged. Callers build query fragments beginning
        /// with "&amp;".
        /// </summary>
        Task<IEnumerable<AppointmentItemModel>> GetAppointmentCategoryList(string customername, string apikey, string categoryId);
        Task<IEnumerable<AppointmentItemModel>> GetAppointmentServiceList(string customername, string apikey, string serviceId);
        Task<IEnumerable<AppointmentProviderItemModel>> GetAppointmentProviderList(string customername, string apikey, string serviceId);
        Task<IEnumerable<AppointmentAddOnItemModel>> GetAppointmentAddOnList(string customername, string apikey, string serviceId);
        /// <summary>
        /// Takes a purchase number, not a service id.
        /// </summary>
        Task<IEnumerable<AppointmentSlotItemModel>> GetAppointmentSlotList(string customername, string apikey, string pURNumber);
        Task<IEnumerable<ScheduleAppointmentItemModel>> ScheduleAppointmentPOST(string customername, string apikey, string locationId, string serviceId, string providerId, string timeZoneId, string timeZoneName, string appointmentDate,
            string appointmentTime, string duration, string addOnIds, string commaSepratedFirstName, string commaSepratedLastName, string commaSepratedEmail, string commaSepratedMobileNumber, string commaSepratedCountryCode,
            string commaSepratedNotes, int noofPersons, string purchaseNumber, bool noAppointmentSlot);
        /// <summary>
        /// Used when the service needs no time slot, so no date, time or duration is sent.
        /// </summary>
        Task<IEnumerable<ScheduleAppointmentItemModel>> ScheduleAppointmentWithNoSlotPOST(string customername, string apikey, string locationId, string serviceId, string providerId, string timeZoneId, string timeZoneName, string addOnIds, string commaSepratedFirstName, string commaSepratedLastName, string commaSepratedEmail, string commaSepratedMobileNumber, string commaSepratedCountryCode, string commaSepratedNotes, int noofPersons, string purchaseNumber, bool noAppointmentSlot);
        Task<IEnumerable<CustomerAppointmentItemModel>> GetCustomerAppointments(string customername, string apikey, string devicedid);
        Task<IEnumerable<HistoryAppointmentsItemModel>> GetHistoryAppointments(string customername, string apikey, string devicedid);
        Task<IEnumerable<UpcomingAppointmentsItemModel>> GetUpcomingAppointments(string customername, string apikey, string devicedid);
        Task<IEnumerable<CustomerAppointmentPurchaseItemModel>> GetCustomerAppointmentPurchaseHistory(string customername, string apikey, string devicedid);
        /// <summary>
        /// The implementation names this parameter queryParameter. Callers pass a fragment holding
        /// both providerId and serviceId.
        /// </summary>
        Task<IEnumerable<MaximumallowedpersonsModel>> GetMaxAllowedPersonsList(string customername, string apikey, string providerId);
        #endregion
    }
}
