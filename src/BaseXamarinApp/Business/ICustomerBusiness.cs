using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public interface ICustomerBusiness
    {
        #region Customer

        /// <summary>
        /// Takes the caller's JSON (requestType "saveCustomer"); customerId "0" registers a new
        /// customer, any other id updates that customer. Returns the portal's message: "customer
        /// registered", "customer already registered" or "customer updated".
        /// </summary>
        Task<string> SaveCustomerMember(string json);
        Task<IEnumerable<CarrierModel>> GetCarrier(string customername, string apikey);
        #endregion
    }
}
