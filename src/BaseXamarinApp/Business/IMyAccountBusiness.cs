using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    /// <summary>
    /// The signed-in customer's own data: profile, password, invoices, purchases, forms,
    /// loyalty points and preferences.
    /// </summary>
    public interface IMyAccountBusiness
    {
        #region My account

        Task<IEnumerable<CustomerModel>> GetMyProfileDetails(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The page passes "&amp;customerId=..&amp;oldPassword=..&amp;newPassword=..", values escaped.
        /// Returns the portal's message; "PASSWORD SUCCESSFULLY UPDATED" (any case) means done.
        /// </summary>
        Task<string> UpdatePassword(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The customer's unpaid invoices.
        /// </summary>
        Task<IEnumerable<CustomerInvoicesModel>> GetCustomerOutstandingInvoices(string customername, string apikey, string queryParameter);
        /// <summary>
        /// All the customer's invoices; the page passes "&amp;customerId=..&amp;search=..".
        /// </summary>
        Task<IEnumerable<CustomerInvoicesModel>> GetCustomerInvoices(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The address of the invoice's PDF; empty when there is none.
        /// </summary>
        Task<string> GetInvoicePdf(string customername, string apikey, string queryParameter);
        Task<IEnumerable<OutstandingPaymentModel>> GetOutstandingPaymentList(string customername, string apikey, string queryParameter);
        Task<IEnumerable<CCCardDetailsModel>> GetCCCardDetailsList(string customername, string apikey, string queryParameter);
        Task<IEnumerable<SubscriptionPlanModel>> GetSubscriptionPlanDetails(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The page passes "&amp;providerId=..&amp;customerId=..&amp;year=..".
        /// </summary>
        Task<IEnumerable<AccountSummaryModel>> GetAccountSummaryDetails(string customername, string apikey, string queryParameter);
        /// <summary>
        /// One page of purchases: "&amp;customerId=..&amp;limit=..&amp;page=..&amp;searchName=..&amp;searchItemType=..".
        /// An empty page means the end was passed.
        /// </summary>
        Task<IEnumerable<CustomerPurchasesModel>> GetCustomerPurchaseslList(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The penalty the customer would pay to reschedule or cancel ("&amp;type=reschedule" or
        /// "cancel"); empty when there is none. The page sends it back unchanged as "&amp;penalty=".
        /// </summary>
        Task<string> GetAppointmentPenalityDetails(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Returns "success" when the appointment was cancelled.
        /// </summary>
        Task<string> CancelAppointment(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Returns "success" when the appointment was moved to the slot in the query.
        /// </summary>
        Task<string> RescheduleAppointment(string customername, string apikey, string queryParameter);
        Task<IEnumerable<CustomerFormsNotesModel>> GetCustomerDynamicFormsList(string customername, string apikey, string queryParameter);
        Task<IEnumerable<CustomerFormsNotesModel>> GetCustomerDynamicAgreementsList(string customername, string apikey, string queryParameter);
        Task<IEnumerable<LoyaltyPointsModel>> GetLoyaltyPointsList(string customername, string apikey, string queryParameter);
        Task<CustomerPreferenceModel> GetCustomerPreferenceDetails(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Takes the caller's JSON (requestType "saveCustomerPreferences"). Any non-empty reply
        /// means saved.
        /// </summary>
        Task<string> SaveCustomerPreference(string json);
        #endregion
    }
}
