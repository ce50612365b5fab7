using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    /// <summary>
    /// Sign-in, app styles and texts, and the calls the login and PIN pages make right after
    /// signing in.
    /// </summary>
    public interface ILoginBusiness
    {
        #region Login

        /// <summary>
        /// The password goes as the caller gives it (Base64 for some providers). A refused sign-in
        /// comes back as null, which the login page reports as invalid credentials.
        /// </summary>
        Task<LoginModel> GetLoginData(string userName, string password);
        Task<AppStylesModel> GetAppStyles();
        Task<string> GetTermsofService();
        Task<string> GetPrivacyPolicy();
        Task<AppCustomerRegistrationModel> CustomerRegistrationDetails();
        Task<IEnumerable<NotificationListModel>> GetNotificationList(string customername, string apikey, string queryParameter);
        Task<LocationPreferenceModel> GetLocationPreference(string customername, string apikey, string queryParameter);
        Task<int> GetCartCount(string customername, string apikey, string queryParameter);
        Task<bool> DeleteAllCartItems(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Takes the caller's JSON, which carries requestType "setCustomerAppLoggedInInfo".
        /// </summary>
        Task<string> SavetoDeviceInformation(string json);
        /// <summary>
        /// Returns the portal's message, shown to the user as it is.
        /// </summary>
        Task<string> FotgotPassword(string email);
        #endregion
    }
}
