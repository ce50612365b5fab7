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
        /// The queryParameter strings are sent on unchanged. Callers build query fragments beginning
        /// with "&amp;".
        /// </summary>
        Task<IEnumerable<AppointmentItemModel>> GetAppointmentCategoryList(string customername, string apikey, string queryParameter);
        Task<IEnumerable<AppointmentItemModel>> GetAppointmentServiceList(string customername, string apikey, string queryParameter);
        Task<IEnumerable<AppointmentProviderItemModel>> GetAppointmentProviderList(string customername, string apikey, string queryParameter);
        Task<IEnumerable<AppointmentAddOnItemModel>> GetAppointmentAddOnList(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Takes a query fragment, not a bare id.
        /// </summary>
        Task<IEnumerable<AppointmentSlotItemModel>> GetAppointmentSlotList(string customername, string apikey, string queryParameter);
        Task<IEnumerable<ScheduleAppointmentItemModel>> ScheduleAppointmentPOST(string customername, string apikey, string locationId, string serviceId, string providerId, string timeZoneId, string timeZoneName, string appointmentDate,
            string appointmentTime, string duration, string addOnIds, string commaSepratedFirstName, string commaSepratedLastName, string commaSepratedEmail, string commaSepratedMobileNumber, string commaSepratedCountryCode,
            string commaSepratedNotes, int noofPersons, string purchaseNumber, bool noAppointmentSlot);
        /// <summary>
        /// Used when the service needs no time slot, so no date, time or duration is sent.
        /// </summary>
        Task<IEnumerable<ScheduleAppointmentItemModel>> ScheduleAppointmentWithNoSlotPOST(string customername, string apikey, string locationId, string serviceId, string providerId, string timeZoneId, string timeZoneName, string addOnIds, string commaSepratedFirstName, string commaSepratedLastName, string commaSepratedEmail, string commaSepratedMobileNumber, string commaSepratedCountryCode, string commaSepratedNotes, int noofPersons, string purchaseNumber, bool noAppointmentSlot);
        Task<IEnumerable<CustomerAppointmentItemModel>> GetCustomerAppointments(string customername, string apikey, string queryParameter);
        Task<IEnumerable<HistoryAppointmentsItemModel>> GetHistoryAppointments(string customername, string apikey, string queryParameter);
        Task<IEnumerable<UpcomingAppointmentsItemModel>> GetUpcomingAppointments(string customername, string apikey, string queryParameter);
        Task<IEnumerable<CustomerAppointmentPurchaseItemModel>> GetCustomerAppointmentPurchaseHistory(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The implementation names this parameter queryParameter. Callers pass a fragment holding
        /// both providerId and serviceId.
        /// </summary>
        Task<IEnumerable<MaximumallowedpersonsModel>> GetMaxAllowedPersonsList(string customername, string apikey, string providerId);
        /// <summary>
        /// Services in groups. The list page passes "" or "&amp;locationId=..".
        /// </summary>
        Task<IEnumerable<AppointmentGroupModel>> GetAppointmentList(string customername, string apikey, string queryParameter);
        Task<IEnumerable<MembershipByCustomerIdModel>> GetMembershipByCustomerId(string customername, string apikey, string queryParameter);
        Task<IEnumerable<AppointmentLocationItemModel>> GetAppointmentLocationList(string customername, string apikey, string queryParameter);
        Task<IEnumerable<AppointmentProductOptionsItemModel>> GetAppointmentProductOptionsList(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Only the last returned item is used by the callers: its TimezoneView ("customer" or
        /// not) and SpTimezoneId.
        /// </summary>
        Task<IEnumerable<AvailabiltiyCalenderTimeZoneItemModel>> GetCustomersViewAvailabiltiyCalenderTimeZone(string customername, string apikey, string queryParameter);
        Task<IEnumerable<AppointmentTimeZoneItemModel>> GetAppointmentTimeZonesList(string customername, string apikey, string queryParameter);
        /// <summary>
        /// One entry per date; the callers keep the entry whose date is the chosen day. The
        /// fragment's lastSlot asks for the batch after that slot.
        /// </summary>
        Task<IEnumerable<AppointmentSlotModelNew>> GetAppointmentSlotListWith10Slots(string customername, string apikey, string queryParameter);
        Task<IEnumerable<AppointmentSlotModelNew>> GetAppointmentSlotListNew(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The unavailable dates as strings that DateTime.Parse reads.
        /// </summary>
        Task<System.Collections.ArrayList> GetAppointmentUnAvailableSlots(string customername, string apikey, string queryParameter);
        Task<IEnumerable<SpecialDateModel>> GetResourceUnavailableList(string customername, string apikey, string queryParameter);
        /// <summary>
        /// "success" or empty when the slot can be taken; any other text is the warning to show.
        /// </summary>
        Task<string> CheckSelectedSlot(string customername, string apikey, string queryParameter);
        Task<IEnumerable<AppointmentProviderGroupModel>> GetAppointmentProviderGroupList(string customername, string apikey, string queryParameter);
        Task<ItemFormsAgreementsModel> GetFromsAgreementsByAppointmentItemId(string customername, string apikey, string queryParameter);
        Task<IEnumerable<AppointmentPackagesItemModel>> GetAppointmentPackagesList(string customername, string apikey, string queryParameter);
        Task<IEnumerable<FamilyMembersModel>> GetFamilyMembersList(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Posts the caller's "saveGuestMember" JSON. Returns the new guest's id, or the exact
        /// text "Guest is Already Member Added" for an email already added.
        /// </summary>
        Task<string> SaveAppointmentGuestMember(string json);
        Task<IEnumerable<AppointmentPaymentOptionModel>> GetAppointmentPaymentOptions(string customername, string apikey, string queryParameter);
        #endregion
    }
}
