/*
 * Serves the login and PIN pages by forwarding each call. Nine go to the static
 * RestCommonService.Current, whose methods return their values directly, and the two cart calls
 * are awaited on the cart business kept from the constructor. Nothing is cached or changed between
 * the caller and the service, so arguments and replies pass through unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Business.Common;
using BaseXamarinApp.Model;
using BaseXamarinApp.Repository;

namespace BaseXamarinApp.Business
{
    /// <summary>
    /// Pass-through to RestCommonService.Current, except the two cart calls, which go to the cart
    /// business given to the constructor.
    /// </summary>
    public class LoginBusiness : ILoginBusiness
    {
        /// <summary>
        /// Set once in the constructor; GetCartCount and DeleteAllCartItems need it to be non-null.
        /// </summary>
        private readonly ICartBusiness _cartBusiness;

        /// <summary>
        /// Some pages build this directly, passing null for the chat business; the repository and
        /// the chat business are not used.
        /// </summary>
        public LoginBusiness(IDorvevexRepository dorvevexRepository, ICartBusiness cartBusiness, IChatBusiness chatBusiness)
        {
            _cartBusiness = cartBusiness;
        }

        #region Login

        /// <summary>
        /// The service call runs to completion on the caller's thread before the task is returned.
        /// Any exception it throws ends up in the returned task rather than being raised at the
        /// call.
        /// </summary>
        public async Task<LoginModel> GetLoginData(string userName, string password)
        {
            var getLoginData = RestCommonService.Current.GetLoginData(userName, password);
            return getLoginData;
        }

        public async Task<AppStylesModel> GetAppStyles()
        {
            var getAppStyles = RestCommonService.Current.GetAppStyles();
            return getAppStyles;
        }

        public async Task<string> GetTermsofService()
        {
            var getTermsofService = RestCommonService.Current.GetTermsofService();
            return getTermsofService;
        }

        public async Task<string> GetPrivacyPolicy()
        {
            var getPrivacyPolicy = RestCommonService.Current.GetPrivacyPolicy();
            return getPrivacyPolicy;
        }

        public async Task<AppCustomerRegistrationModel> CustomerRegistrationDetails()
        {
            var customerRegistrationDetails = RestCommonService.Current.CustomerRegistrationDetails();
            return customerRegistrationDetails;
        }

        public async Task<IEnumerable<NotificationListModel>> GetNotificationList(string customername, string apikey, string queryParameter)
        {
            // Current is read on every call, so the service instance in place at call time is the
            // one used.
            var getNotificationList = RestCommonService.Current.GetNotificationList(
                   customername, apikey, queryParameter);
            return getNotificationList;
        }

        public async Task<LocationPreferenceModel> GetLocationPreference(string customername, string apikey, string queryParameter)
        {
            var getLocationPreference = RestCommonService.Current.GetLocationPreference(
                   customername, apikey, queryParameter);
            return getLocationPreference;
        }

        public async Task<int> GetCartCount(string customername, string apikey, string queryParameter)
        {
            // Unlike the other members, this one awaits, since the cart business returns a task. A
            // null _cartBusiness faults the returned task.
            var getCartCount = await _cartBusiness.GetCartCount(customername, apikey, queryParameter);
            return getCartCount;
        }

        public async Task<bool> DeleteAllCartItems(string customername, string apikey, string queryParameter)
        {
            var deleteAllCartItems = await _cartBusiness.DeleteAllCartItems(customername, apikey, queryParameter);
            return deleteAllCartItems;
        }

        /// <summary>
        /// The JSON is forwarded without being read or checked here.
        /// </summary>
        public async Task<string> SavetoDeviceInformation(string json)
        {
            var savetoDeviceInformation = RestCommonService.Current.SavetoDeviceInformation(json);
            return savetoDeviceInformation;
        }

        /// <summary>
        /// The email goes to the service as given; no format check is made here.
        /// </summary>
        public async Task<string> FotgotPassword(string email)
        {
            var fotgotPassword = RestCommonService.Current.FotgotPassword(email);
            return fotgotPassword;
        }
        #endregion
    }
}
