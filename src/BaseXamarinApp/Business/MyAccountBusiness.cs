/*
 * Serves the account pages by handing each call, with its arguments unchanged, to the static
 * RestCommonService.Current and returning the reply as it comes. The service methods return values
 * directly, so each call runs on the caller's thread and the task given back is already finished.
 * Exceptions thrown by the service land in that task. No state is kept between calls, so they can
 * be made in any order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Business.Common;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public class MyAccountBusiness : IMyAccountBusiness
    {
        #region My account

        public async Task<IEnumerable<CustomerModel>> GetMyProfileDetails(string customername, string apikey, string queryParameter)
        {
            var getMyProfileDetails = RestCommonService.Current.GetMyProfileDetails(
                   customername, apikey, queryParameter);
            return getMyProfileDetails;
        }

        public async Task<string> UpdatePassword(string customername, string apikey, string queryParameter)
        {
            // The portal's message is returned untouched, so the caller's case-insensitive check
            // sees the raw text. Query values must already be escaped, as nothing is escaped here.
            var updatePassword = RestCommonService.Current.UpdatePassword(
                   customername, apikey, queryParameter);
            return updatePassword;
        }

        public async Task<IEnumerable<CustomerInvoicesModel>> GetCustomerOutstandingInvoices(string customername, string apikey, string queryParameter)
        {
            // Returns only unpaid invoices; GetCustomerInvoices below goes to a separate service
            // call for all of them.
            var getCustomerOutstandingInvoices = RestCommonService.Current.GetCustomerOutstandingInvoices(
                   customername, apikey, queryParameter);
            return getCustomerOutstandingInvoices;
        }

        public async Task<IEnumerable<CustomerInvoicesModel>> GetCustomerInvoices(string customername, string apikey, string queryParameter)
        {
            var getCustomerInvoices = RestCommonService.Current.GetCustomerInvoices(
                   customername, apikey, queryParameter);
            return getCustomerInvoices;
        }

        public async Task<string> GetInvoicePdf(string customername, string apikey, string queryParameter)
        {
            // No check is made on the returned address; the caller decides what to do when it is
            // empty.
            var getInvoicePdf = RestCommonService.Current.GetInvoicePdf(
                   customername, apikey, queryParameter);
            return getInvoicePdf;
        }

        public async Task<IEnumerable<OutstandingPaymentModel>> GetOutstandingPaymentList(string customername, string apikey, string queryParameter)
        {
            var getOutstandingPaymentList = RestCommonService.Current.GetOutstandingPaymentList(
                   customername, apikey, queryParameter);
            return getOutstandingPaymentList;
        }

        /// <summary>
        /// Card details here come from the account service. The payment interface has its own
        /// saved-card call returning CardDetailsModel.
        /// </summary>
        public async Task<IEnumerable<CCCardDetailsModel>> GetCCCardDetailsList(string customername, string apikey, string queryParameter)
        {
            var getCCCardDetailsList = RestCommonService.Current.GetCCCardDetailsList(
                   customername, apikey, queryParameter);
            return getCCCardDetailsList;
        }

        public async Task<IEnumerable<SubscriptionPlanModel>> GetSubscriptionPlanDetails(string customername, string apikey, string queryParameter)
        {
            var getSubscriptionPlanDetails = RestCommonService.Current.GetSubscriptionPlanDetails(
                   customername, apikey, queryParameter);
            return getSubscriptionPlanDetails;
        }

        public async Task<IEnumerable<AccountSummaryModel>> GetAccountSummaryDetails(string customername, string apikey, string queryParameter)
        {
            var getAccountSummaryDetails = RestCommonService.Current.GetAccountSummaryDetails(
                   customername, apikey, queryParameter);
            return getAccountSummaryDetails;
        }

        public async Task<IEnumerable<CustomerPurchasesModel>> GetCustomerPurchaseslList(string customername, string apikey, string queryParameter)
        {
            // No paging is done here. Limit and page come inside the fragment, so the caller
            // advances the page and stops on an empty result.
            var getCustomerPurchaseslList = RestCommonService.Current.GetCustomerPurchaseslList(
                   customername, apikey, queryParameter);
            return getCustomerPurchaseslList;
        }

        public async Task<string> GetAppointmentPenalityDetails(string customername, string apikey, string queryParameter)
        {
            // The penalty text is not parsed, which lets the page send it back unchanged in the
            // cancel or reschedule query.
            var getAppointmentPenalityDetails = RestCommonService.Current.GetAppointmentPenalityDetails(
                   customername, apikey, queryParameter);
            return getAppointmentPenalityDetails;
        }

        public async Task<string> CancelAppointment(string customername, string apikey, string queryParameter)
        {
            // Anything other than "success" is returned as is; nothing here retries or throws on a
            // refusal.
            var cancelAppointment = RestCommonService.Current.CancelAppointment(
                   customername, apikey, queryParameter);
            return cancelAppointment;
        }

        public async Task<string> RescheduleAppointment(string customername, string apikey, string queryParameter)
        {
            // Same contract as cancelling: the reply is the portal's text, and the target slot
            // travels only in the query fragment.
            var rescheduleAppointment = RestCommonService.Current.RescheduleAppointment(
                   customername, apikey, queryParameter);
            return rescheduleAppointment;
        }

        public async Task<IEnumerable<CustomerFormsNotesModel>> GetCustomerDynamicFormsList(string customername, string apikey, string queryParameter)
        {
            // Forms and agreements share CustomerFormsNotesModel but come from two separate
            // service calls.
            var getCustomerDynamicFormsList = RestCommonService.Current.GetCustomerDynamicFormsList(
                   customername, apikey, queryParameter);
            return getCustomerDynamicFormsList;
        }

        public async Task<IEnumerable<CustomerFormsNotesModel>> GetCustomerDynamicAgreementsList(string customername, string apikey, string queryParameter)
        {
            var getCustomerDynamicAgreementsList = RestCommonService.Current.GetCustomerDynamicAgreementsList(
                   customername, apikey, queryParameter);
            return getCustomerDynamicAgreementsList;
        }

        public async Task<IEnumerable<LoyaltyPointsModel>> GetLoyaltyPointsList(string customername, string apikey, string queryParameter)
        {
            var getLoyaltyPointsList = RestCommonService.Current.GetLoyaltyPointsList(
                   customername, apikey, queryParameter);
            return getLoyaltyPointsList;
        }

        public async Task<CustomerPreferenceModel> GetCustomerPreferenceDetails(string customername, string apikey, string queryParameter)
        {
            // Returns a single model rather than a sequence.
            var getCustomerPreferenceDetails = RestCommonService.Current.GetCustomerPreferenceDetails(
                   customername, apikey, queryParameter);
            return getCustomerPreferenceDetails;
        }

        public async Task<string> SaveCustomerPreference(string json)
        {
            // The JSON is forwarded unread. The caller treats any non-empty reply as saved, so an
            // empty reply signals failure.
            var saveCustomerPreference = RestCommonService.Current.SaveCustomerPreference(json);
            return saveCustomerPreference;
        }
        #endregion
    }
}
