/*
 * Implements IAppointmentBusiness as a thin pass-through: each method hands its arguments,
 * unchanged and in the same order, to the matching member of RestCommonService.Current and returns
 * what that member gives back. The class keeps no fields, so all state lives behind that shared
 * service instance. No method awaits anything, so each runs its service call to completion on the
 * calling thread and returns a Task that is already finished; an exception thrown by the service
 * is stored in that Task and surfaces only when the caller awaits it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Business.Common;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public class AppointmentBusiness : IAppointmentBusiness
    {
        #region Appointment

        /// <summary>
        /// The same AppointmentItemModel type comes back for categories here and for services in
        /// the next method, so the item type alone does not show which list a value came from.
        /// </summary>
        public async Task<IEnumerable<AppointmentItemModel>> GetAppointmentCategoryList(string customername, string apikey, string queryParameter)
        {
            // Current is read on each call rather than stored, so whatever instance it holds at
            // that moment handles the request.
            var getAppointmentCategoryList = RestCommonService.Current.RetrieveCategoryListAppointment(
                   customername, apikey, queryParameter);
            return getAppointmentCategoryList;
        }

        public async Task<IEnumerable<AppointmentItemModel>> GetAppointmentServiceList(string customername, string apikey, string queryParameter)
        {
            var getAppointmentServiceList = RestCommonService.Current.RetrieveAppointmentServiceList(
                   customername, apikey, queryParameter);
            return getAppointmentServiceList;
        }

        /// <summary>
        /// The provider list page sends "&amp;serviceId=..&amp;locationId=.." here and then reads
        /// Id, ServiceProviderName, DisplayName and IsSelected from each returned item.
        /// </summary>
        public async Task<IEnumerable<AppointmentProviderItemModel>> GetAppointmentProviderList(string customername, string apikey, string queryParameter)
        {
            var getAppointmentProviderList = RestCommonService.Current.RetrieveAppointmentProviderList(
                   customername, apikey, queryParameter);
            return getAppointmentProviderList;
        }


        /// <summary>
        /// The provider list page sends "&amp;serviceId=.." here and opens the add-on page when at
        /// least one item comes back.
        /// </summary>
        public async Task<IEnumerable<AppointmentAddOnItemModel>> GetAppointmentAddOnList(string customername, string apikey, string queryParameter)
        {
            var getAppointmentAddOnList = RestCommonService.Current.RetrieveAppointmentAddOnList(
                   customername, apikey, queryParameter);
            return getAppointmentAddOnList;
        }

        /// <summary>
        /// Forwards the query fragment as given. This layer adds no checks or defaults.
        /// </summary>
        public async Task<IEnumerable<AppointmentSlotItemModel>> GetAppointmentSlotList(string customername, string apikey, string queryParameter)
        {
            // Returns AppointmentSlotItemModel, a different type from the AppointmentSlotModelNew
            // entries of the two newer slot methods below.
            var getAppointmentSlotList = RestCommonService.Current.RetrieveAppointmentSlotList(
                   customername, apikey, queryParameter);
            return getAppointmentSlotList;
        }

        /// <summary>
        /// The arguments are passed on purely by position and eighteen of them are strings, so a
        /// swap between two of them still compiles and is sent exactly as given.
        /// </summary>
        public async Task<IEnumerable<ScheduleAppointmentItemModel>> ScheduleAppointmentPOST(string customername, string apikey, string locationId, string serviceId, string providerId, string timeZoneId, string timeZoneName, string appointmentDate,
            string appointmentTime, string duration, string addOnIds, string commaSepratedFirstName, string commaSepratedLastName, string commaSepratedEmail, string commaSepratedMobileNumber, string commaSepratedCountryCode,
            string commaSepratedNotes, int noofPersons, string purchaseNumber, bool noAppointmentSlot)
        {
            var getScheduleAppointmentItemModel = RestCommonService.Current.ScheduleAppointmentPOST(
                   customername, apikey, locationId, serviceId, providerId, timeZoneId, timeZoneName, appointmentDate, appointmentTime, duration, addOnIds, commaSepratedFirstName, commaSepratedLastName, commaSepratedEmail, commaSepratedMobileNumber, commaSepratedCountryCode, commaSepratedNotes, noofPersons, purchaseNumber, noAppointmentSlot);
            return getScheduleAppointmentItemModel;
        }


        /// <summary>
        /// Same call as ScheduleAppointmentPOST minus appointmentDate, appointmentTime and
        /// duration; noAppointmentSlot is still forwarded, so the caller sets it rather than this
        /// method.
        /// </summary>
        public async Task<IEnumerable<ScheduleAppointmentItemModel>> ScheduleAppointmentWithNoSlotPOST(string customername, string apikey, string locationId, string serviceId, string providerId, string timeZoneId, string timeZoneName,
            string addOnIds, string commaSepratedFirstName, string commaSepratedLastName, string commaSepratedEmail, string commaSepratedMobileNumber, string commaSepratedCountryCode,
            string commaSepratedNotes, int noofPersons, string purchaseNumber, bool noAppointmentSlot)
        {
            var getScheduleAppointmentItemModel = RestCommonService.Current.ScheduleAppointmentWithNoSlotPOST(
                   customername, apikey, locationId, serviceId, providerId, timeZoneId, timeZoneName, addOnIds, commaSepratedFirstName, commaSepratedLastName, commaSepratedEmail, commaSepratedMobileNumber, commaSepratedCountryCode, commaSepratedNotes, noofPersons, purchaseNumber, noAppointmentSlot);
            return getScheduleAppointmentItemModel;
        }

        public async Task<IEnumerable<CustomerAppointmentItemModel>> GetCustomerAppointments(string customername, string apikey, string queryParameter)
        {
            var getCustomerAppointments = RestCommonService.Current.RetrieveCustomerAppointments(
                   customername, apikey, queryParameter);
            return getCustomerAppointments;
        }

        /// <summary>
        /// History and upcoming appointments are separate service calls with their own model types;
        /// neither list is derived from the other here.
        /// </summary>
        public async Task<IEnumerable<HistoryAppointmentsItemModel>> GetHistoryAppointments(string customername, string apikey, string queryParameter)
        {
            var getHistoryAppointments = RestCommonService.Current.RetrieveHistoryAppointments(
                   customername, apikey, queryParameter);
            return getHistoryAppointments;
        }

        public async Task<IEnumerable<UpcomingAppointmentsItemModel>> GetUpcomingAppointments(string customername, string apikey, string queryParameter)
        {
            var getUpcomingAppointments = RestCommonService.Current.RetrieveUpcomingAppointments(
                   customername, apikey, queryParameter);
            return getUpcomingAppointments;
        }

        /// <summary>
        /// The service member's name, RetrieveCustomerAppointmentsPurchaseHistory, does not match
        /// this method's name, so search for that one when following the call.
        /// </summary>
        public async Task<IEnumerable<CustomerAppointmentPurchaseItemModel>> GetCustomerAppointmentPurchaseHistory(string customername, string apikey, string queryParameter)
        {
            var getCustomerAppointmentPurchaseHistory = RestCommonService.Current.RetrieveCustomerAppointmentsPurchaseHistory(
                   customername, apikey, queryParameter);
            return getCustomerAppointmentPurchaseHistory;
        }

        /// <summary>
        /// The third parameter is named queryParameter here and providerId in the interface, so a
        /// caller using a named argument through the interface must write providerId. Either way it
        /// carries a fragment, which the provider list page builds as
        /// "&amp;providerId=..&amp;serviceId=.."; that page reads AdditionalPersonsAllowed from the
        /// last item and passes the whole list on.
        /// </summary>
        public async Task<IEnumerable<MaximumallowedpersonsModel>> GetMaxAllowedPersonsList(string customername, string apikey, string queryParameter)
        {
            var getMaxAllowedPersonsList = RestCommonService.Current.RetrieveMaxAllowedPersonsList(
                   customername, apikey, queryParameter);
            return getMaxAllowedPersonsList;
        }

        /// <summary>
        /// Unlike the Retrieve-prefixed members used above, the service member here shares this
        /// method's own name.
        /// </summary>
        public async Task<IEnumerable<AppointmentGroupModel>> GetAppointmentList(string customername, string apikey, string queryParameter)
        {
            var getAppointmentList = RestCommonService.Current.GetAppointmentList(
                   customername, apikey, queryParameter);
            return getAppointmentList;
        }

        /// <summary>
        /// Returns a sequence of MembershipByCustomerIdModel, so a caller wanting one membership
        /// must pick it out of the result.
        /// </summary>
        public async Task<IEnumerable<MembershipByCustomerIdModel>> GetMembershipByCustomerId(string customername, string apikey, string queryParameter)
        {
            var getMembershipByCustomerId = RestCommonService.Current.GetMembershipByCustomerId(
                   customername, apikey, queryParameter);
            return getMembershipByCustomerId;
        }

        public async Task<IEnumerable<AppointmentLocationItemModel>> GetAppointmentLocationList(string customername, string apikey, string queryParameter)
        {
            var getAppointmentLocationList = RestCommonService.Current.GetAppointmentLocationList(
                   customername, apikey, queryParameter);
            return getAppointmentLocationList;
        }

        public async Task<IEnumerable<AppointmentProductOptionsItemModel>> GetAppointmentProductOptionsList(string customername, string apikey, string queryParameter)
        {
            var getAppointmentProductOptionsList = RestCommonService.Current.GetAppointmentProductOptionsList(
                   customername, apikey, queryParameter);
            return getAppointmentProductOptionsList;
        }

        public async Task<IEnumerable<AvailabiltiyCalenderTimeZoneItemModel>> GetCustomersViewAvailabiltiyCalenderTimeZone(string customername, string apikey, string queryParameter)
        {
            var getCustomersViewAvailabiltiyCalenderTimeZone = RestCommonService.Current.GetCustomersViewAvailabiltiyCalenderTimeZone(
                   customername, apikey, queryParameter);
            return getCustomersViewAvailabiltiyCalenderTimeZone;
        }

        public async Task<IEnumerable<AppointmentTimeZoneItemModel>> GetAppointmentTimeZonesList(string customername, string apikey, string queryParameter)
        {
            var getAppointmentTimeZonesList = RestCommonService.Current.GetAppointmentTimeZonesList(
                   customername, apikey, queryParameter);
            return getAppointmentTimeZonesList;
        }

        /// <summary>
        /// Shares AppointmentSlotModelNew with GetAppointmentSlotListNew; the two differ only in
        /// which service member they call, so any difference in their results comes from the
        /// service side.
        /// </summary>
        public async Task<IEnumerable<AppointmentSlotModelNew>> GetAppointmentSlotListWith10Slots(string customername, string apikey, string queryParameter)
        {
            var getAppointmentSlotListWith10Slots = RestCommonService.Current.GetAppointmentSlotListWith10Slots(
                   customername, apikey, queryParameter);
            return getAppointmentSlotListWith10Slots;
        }

        public async Task<IEnumerable<AppointmentSlotModelNew>> GetAppointmentSlotListNew(string customername, string apikey, string queryParameter)
        {
            var getAppointmentSlotListNew = RestCommonService.Current.GetAppointmentSlotListNew(
                   customername, apikey, queryParameter);
            return getAppointmentSlotListNew;
        }

        /// <summary>
        /// Returns a non-generic ArrayList, so each element comes back as object and the caller
        /// must cast or convert it before use.
        /// </summary>
        public async Task<System.Collections.ArrayList> GetAppointmentUnAvailableSlots(string customername, string apikey, string queryParameter)
        {
            var getAppointmentUnAvailableSlots = RestCommonService.Current.GetAppointmentUnAvailableSlots(
                   customername, apikey, queryParameter);
            return getAppointmentUnAvailableSlots;
        }

        /// <summary>
        /// Returns SpecialDateModel items, a different shape from the ArrayList of the
        /// unavailable-slots call above.
        /// </summary>
        public async Task<IEnumerable<SpecialDateModel>> GetResourceUnavailableList(string customername, string apikey, string queryParameter)
        {
            var getResourceUnavailableList = RestCommonService.Current.GetResourceUnavailableList(
                   customername, apikey, queryParameter);
            return getResourceUnavailableList;
        }

        /// <summary>
        /// Returns one string instead of a sequence, so the caller compares text to decide whether
        /// to go on.
        /// </summary>
        public async Task<string> CheckSelectedSlot(string customername, string apikey, string queryParameter)
        {
            var checkSelectedSlot = RestCommonService.Current.CheckSelectedSlot(
                   customername, apikey, queryParameter);
            return checkSelectedSlot;
        }

        public async Task<IEnumerable<AppointmentProviderGroupModel>> GetAppointmentProviderGroupList(string customername, string apikey, string queryParameter)
        {
            var getAppointmentProviderGroupList = RestCommonService.Current.GetAppointmentProviderGroupList(
                   customername, apikey, queryParameter);
            return getAppointmentProviderGroupList;
        }

        /// <summary>
        /// Returns a single ItemFormsAgreementsModel rather than a sequence like the list methods.
        /// </summary>
        public async Task<ItemFormsAgreementsModel> GetFromsAgreementsByAppointmentItemId(string customername, string apikey, string queryParameter)
        {
            var getFromsAgreementsByAppointmentItemId = RestCommonService.Current.GetFromsAgreementsByAppointmentItemId(
                   customername, apikey, queryParameter);
            return getFromsAgreementsByAppointmentItemId;
        }

        public async Task<IEnumerable<AppointmentPackagesItemModel>> GetAppointmentPackagesList(string customername, string apikey, string queryParameter)
        {
            var getAppointmentPackagesList = RestCommonService.Current.GetAppointmentPackagesList(
                   customername, apikey, queryParameter);
            return getAppointmentPackagesList;
        }

        public async Task<IEnumerable<FamilyMembersModel>> GetFamilyMembersList(string customername, string apikey, string queryParameter)
        {
            var getFamilyMembersList = RestCommonService.Current.GetFamilyMembersList(
                   customername, apikey, queryParameter);
            return getFamilyMembersList;
        }

        /// <summary>
        /// The only method without customername and apikey: it forwards the JSON body alone, so
        /// nothing but that JSON reaches the service from here.
        /// </summary>
        public async Task<string> SaveAppointmentGuestMember(string json)
        {
            var saveAppointmentGuestMember = RestCommonService.Current.SaveAppointmentGuestMember(json);
            return saveAppointmentGuestMember;
        }

        /// <summary>
        /// Like the rest, this layer adds no caching, so every call goes to the service member
        /// again.
        /// </summary>
        public async Task<IEnumerable<AppointmentPaymentOptionModel>> GetAppointmentPaymentOptions(string customername, string apikey, string queryParameter)
        {
            var getAppointmentPaymentOptions = RestCommonService.Current.GetAppointmentPaymentOptions(
                   customername, apikey, queryParameter);
            return getAppointmentPaymentOptions;
        }
        #endregion
    }
}
