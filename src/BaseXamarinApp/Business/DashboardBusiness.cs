/*
 * Serves the dashboard's data by forwarding each request to RestCommonService.Current:
 * configuration, upcoming schedules, notifications, membership barcodes for the customer and
 * family, outstanding balance and pending forms. Every method passes customername, apikey and
 * queryParameter through unchanged and returns the service's result as it is. None of the methods
 * awaits, so each service call runs synchronously and the task handed back is already complete.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Business.Common;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public class DashboardBusiness : IDashboardBusiness
    {
        #region Dashboard

        public async Task<DashboardConfigurationModel> GetDashboardConfigurationList(string customername, string apikey, string queryParameter)
        {
            // An exception thrown by the service call is stored in the returned task, so it
            // surfaces where the caller awaits rather than at this call.
            var getDashboardConfigurationList = RestCommonService.Current.GetDashboardConfigurationList(
                   customername, apikey, queryParameter);
            return getDashboardConfigurationList;
        }

        public async Task<IEnumerable<DashboardUpCommingSchedulesModel>> GetUpCommingSchedulesList(string customername, string apikey, string queryParameter)
        {
            var getUpCommingSchedulesList = RestCommonService.Current.GetUpCommingSchedulesList(
                   customername, apikey, queryParameter);
            return getUpCommingSchedulesList;
        }

        public async Task<IEnumerable<NotificationListModel>> GetNotificationList(string customername, string apikey, string queryParameter)
        {
            var getNotificationList = RestCommonService.Current.GetNotificationList(
                   customername, apikey, queryParameter);
            return getNotificationList;
        }

        public async Task<DashboardMembershipBarCodeModel> GetDashboardMembershipBarcode(string customername, string apikey, string queryParameter)
        {
            // A single barcode model comes back here, while the family call below returns a
            // sequence of them.
            var getDashboardMembershipBarcode = RestCommonService.Current.GetDashboardMembershipBarcode(
                   customername, apikey, queryParameter);
            return getDashboardMembershipBarcode;
        }

        public async Task<IEnumerable<CustomerFamilyMembershipBarcodeModel>> GetCustomerFamilyMembershipBarcode(string customername, string apikey, string queryParameter)
        {
            // The family barcodes are returned in whatever order the service produced them;
            // nothing is sorted or filtered here.
            var getCustomerFamilyMembershipBarcode = RestCommonService.Current.GetCustomerFamilyMembershipBarcode(
                   customername, apikey, queryParameter);
            return getCustomerFamilyMembershipBarcode;
        }

        public async Task<double> GetCustomerOutstandingBalance(string customername, string apikey, string queryParameter)
        {
            // The balance is the service's double as is; no rounding or currency handling happens
            // in this layer.
            var getCustomerOutstandingBalance = RestCommonService.Current.GetCustomerOutstandingBalance(
                   customername, apikey, queryParameter);
            return getCustomerOutstandingBalance;
        }

        public async Task<IEnumerable<PendingAgreementFormsModel>> GetCustomerPendingForms(string customername, string apikey, string queryParameter)
        {
            // Like the other list calls, the sequence is passed on without filtering.
            var getCustomerPendingForms = RestCommonService.Current.GetCustomerPendingForms(
                   customername, apikey, queryParameter);
            return getCustomerPendingForms;
        }
        #endregion
    }
}
