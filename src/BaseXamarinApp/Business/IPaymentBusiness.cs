using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    /// <summary>
    /// The business's card gateway, the customer's saved cards, and paying outstanding invoices.
    /// </summary>
    public interface IPaymentBusiness
    {
        #region Payment

        /// <summary>
        /// GateWay "No Result" means the business takes no card payments; GateWayShortForm is the
        /// card type sent when deleting a card.
        /// </summary>
        Task<GateWayModel> GetPaymentGateway(string customername, string apikey);
        Task<IEnumerable<CardDetailsModel>> GetCustomerCardDetails(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The page passes "&amp;cardId=..&amp;cardType=..". Returns the portal's message; "card
        /// deleted successfully" (any case) means done.
        /// </summary>
        Task<string> DeletePaymentCardDetails(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Takes the caller's JSON (requestType "saveCreditCard"). True when the card was saved.
        /// </summary>
        Task<bool> SaveNewCard(string json);
        /// <summary>
        /// Takes the caller's JSON (requestType "outstandingPayment") with the invoice ids and the
        /// card. Any non-empty reply means paid.
        /// </summary>
        Task<string> OutStandingPayment(string json);
        #endregion
    }
}
