using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    /// <summary>
    /// The customer's addresses, the business's locations and store pickup address, and the
    /// payment gateway asked for by the billing address page.
    /// </summary>
    public interface IAddressBusiness
    {
        #region Address

        Task<IEnumerable<DisplayAddressDetailsModel>> GetAddressListByCustomerId(string customername, string apikey, string queryParameter);
        Task<IEnumerable<CustomerAddressByIdModel>> GetCustomerAddressListById(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The model's Type is the request: "saveAddress" for a new address (Id 0),
        /// "modifyAddress" to change the address with that Id.
        /// </summary>
        Task<string> SavetoAddress(string customername, string apikey, SaveAddressDetailsModel saveAddressDetailsModel);
        /// <summary>
        /// True when the address was deleted.
        /// </summary>
        Task<bool> DeleteAddress(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The page passes "&amp;spId=" with the provider id.
        /// </summary>
        Task<PickupAddressDetailsModel> GetPicUpStoreAddressListByProviderId(string customername, string apikey, string queryParameter);
        /// <summary>
        /// GateWay "No Result" means the business takes no card payments.
        /// </summary>
        Task<GateWayModel> GetPaymentGateway(string customername, string apikey);
        Task<IEnumerable<LocationsGroupModel>> GetLocationList(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Takes the caller's JSON (requestType "setCustomerLocationPreference") and returns the
        /// preference as now stored.
        /// </summary>
        Task<LocationPreferenceModel> SetLocationPreference(string json);
        Task<ContactAndHoursModel> GetProviderContactAndHoursDetails(string customername, string apikey, string queryParameter);
        #endregion
    }
}
