/*
 * Declares the dashboard's reads: configuration, upcoming schedules, notifications, membership and
 * family barcodes, the outstanding balance and pending forms. Every call takes the business's
 * customer name and API key plus a query fragment, and each returns its own result, so the
 * dashboard can issue them independently and in any order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public interface IDashboardBusiness
    {
        #region Dashboard

        Task<DashboardConfigurationModel> GetDashboardConfigurationList(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The dashboard passes "&amp;customerId=..&amp;getCount=1&amp;appointment=1&amp;class=1".
        /// </summary>
        Task<IEnumerable<DashboardUpCommingSchedulesModel>> GetUpCommingSchedulesList(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Same signature as GetNotificationList on ILoginBusiness and IChatBusiness.
        /// </summary>
        Task<IEnumerable<NotificationListModel>> GetNotificationList(string customername, string apikey, string queryParameter);
        Task<DashboardMembershipBarCodeModel> GetDashboardMembershipBarcode(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Returns a sequence, where the customer's own barcode call above returns a single model.
        /// </summary>
        Task<IEnumerable<CustomerFamilyMembershipBarcodeModel>> GetCustomerFamilyMembershipBarcode(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The amount the customer owes, shown as currency.
        /// </summary>
        Task<double> GetCustomerOutstandingBalance(string customername, string apikey, string queryParameter);
        Task<IEnumerable<PendingAgreementFormsModel>> GetCustomerPendingForms(string customername, string apikey, string queryParameter);
        #endregion
    }
}
