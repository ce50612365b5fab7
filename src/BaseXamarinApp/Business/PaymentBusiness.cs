/*
 * Passes each payment call straight to RestCommonService.Current and returns its result unchanged.
 * Credentials, query text and JSON bodies go through exactly as the caller gives them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Business.Common;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    /// <summary>
    /// Keeps no fields of its own; whatever state these calls depend on sits behind
    /// RestCommonService.Current.
    /// </summary>
    public class PaymentBusiness : IPaymentBusiness
    {
        #region Payment

        /// <summary>
        /// Nothing is awaited, so the service call runs to completion on the caller's thread before
        /// a finished task is returned; an exception from it is stored in that task.
        /// </summary>
        public async Task<GateWayModel> GetPaymentGateway(string customername, string apikey)
        {
            var getPaymentGateway = RestCommonService.Current.GetPaymentGateway(customername, apikey);
            return getPaymentGateway;
        }

        public async Task<IEnumerable<CardDetailsModel>> GetCustomerCardDetails(string customername, string apikey, string queryParameter)
        {
            var getCustomerCardDetails = RestCommonService.Current.GetCustomerCardDetails(
                   customername, apikey, queryParameter);
            return getCustomerCardDetails;
        }

        public async Task<string> DeletePaymentCardDetails(string customername, string apikey, string queryParameter)
        {
            var deletePaymentCardDetails = RestCommonService.Current.DeletePaymentCardDetails(
                   customername, apikey, queryParameter);
            return deletePaymentCardDetails;
        }

        /// <summary>
        /// The JSON text is forwarded as is; this class neither builds nor checks it.
        /// </summary>
        public async Task<bool> SaveNewCard(string json)
        {
            var saveNewCard = RestCommonService.Current.SaveNewCard(json);
            return saveNewCard;
        }

        public async Task<string> OutStandingPayment(string json)
        {
            var outStandingPayment = RestCommonService.Current.OutStandingPayment(json);
            return outStandingPayment;
        }
        #endregion
    }
}
