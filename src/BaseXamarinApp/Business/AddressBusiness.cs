/*
 * Gives the address, location and store-contact pages task-returning access to the portal. Each
 * method hands its arguments unchanged to the matching method on RestCommonService.Current and
 * returns that method's answer. The methods are marked async but await nothing, so the HTTP
 * request runs to its end on the calling thread before the finished task is handed back. A failed
 * request is stored in that task and rethrown where the caller awaits it. No state is kept here,
 * so the calls may come in any order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Business.Common;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public class AddressBusiness : IAddressBusiness
    {
        #region Address

        /// <summary>
        /// The query fragment goes through untouched, so it must already start with "&amp;" and
        /// carry escaped values, as the service's read expects.
        /// </summary>
        public async Task<IEnumerable<DisplayAddressDetailsModel>> GetAddressListByCustomerId(string customername, string apikey, string queryParameter)
        {
            var getAddressListByCustomerId = RestCommonService.Current.GetAddressListByCustomerId(
                   customername, apikey, queryParameter);
            return getAddressListByCustomerId;
        }

        public async Task<IEnumerable<CustomerAddressByIdModel>> GetCustomerAddressListById(string customername, string apikey, string queryParameter)
        {
            var getCustomerAddressListById = RestCommonService.Current.GetCustomerAddressListById(
                   customername, apikey, queryParameter);
            return getCustomerAddressListById;
        }

        /// <summary>
        /// Whether this adds a new address or changes one is decided inside the service from the
        /// model's Type, not here.
        /// </summary>
        public async Task<string> SavetoAddress(string customername, string apikey, SaveAddressDetailsModel saveAddressDetailsModel)
        {
            var savetoAddress = RestCommonService.Current.SavetoAddress(
                   customername, apikey, saveAddressDetailsModel);
            return savetoAddress;
        }

        public async Task<bool> DeleteAddress(string customername, string apikey, string queryParameter)
        {
            var deleteAddress = RestCommonService.Current.DeleteAddress(
                   customername, apikey, queryParameter);
            return deleteAddress;
        }

        public async Task<PickupAddressDetailsModel> GetPicUpStoreAddressListByProviderId(string customername, string apikey, string queryParameter)
        {
            var getPicUpStoreAddressListByProviderId = RestCommonService.Current.GetPicUpStoreAddressListByProviderId(
                   customername, apikey, queryParameter);
            return getPicUpStoreAddressListByProviderId;
        }

        public async Task<GateWayModel> GetPaymentGateway(string customername, string apikey)
        {
            var getPaymentGateway = RestCommonService.Current.GetPaymentGateway(customername, apikey);
            return getPaymentGateway;
        }

        public async Task<IEnumerable<LocationsGroupModel>> GetLocationList(string customername, string apikey, string queryParameter)
        {
            var getLocationList = RestCommonService.Current.GetLocationList(
                   customername, apikey, queryParameter);
            return getLocationList;
        }

        /// <summary>
        /// The JSON is posted as it stands, so it must name its own requestType and credentials;
        /// nothing is added on the way.
        /// </summary>
        public async Task<LocationPreferenceModel> SetLocationPreference(string json)
        {
            var setLocationPreference = RestCommonService.Current.SetLocationPreference(json);
            return setLocationPreference;
        }

        public async Task<ContactAndHoursModel> GetProviderContactAndHoursDetails(string customername, string apikey, string queryParameter)
        {
            var getProviderContactAndHoursDetails = RestCommonService.Current.GetProviderContactAndHoursDetails(
                   customername, apikey, queryParameter);
            return getProviderContactAndHoursDetails;
        }
        #endregion
    }
}
