/*
 * Forwards each customer request to RestCommonService.Current and returns the service's result
 * unchanged; the class holds no state, so its calls can come in any order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Business.Common;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public class CustomerBusiness : ICustomerBusiness
    {
        #region Customer

        public async Task<string> SaveCustomerMember(string json)
        {
            // No await is used, so this REST call runs on the caller's thread before the
            // already-completed task is returned.
            var saveCustomerMember = RestCommonService.Current.SaveCustomerMember(json);
            return saveCustomerMember;
        }

        public async Task<IEnumerable<CarrierModel>> GetCarrier(string customername, string apikey)
        {
            var getCarrier = RestCommonService.Current.GetCarrier(customername, apikey);
            return getCarrier;
        }
        #endregion
    }
}
