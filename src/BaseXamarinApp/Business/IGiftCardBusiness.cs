/*
 * Declares the one call that reads gift cards, taking the business's customer name, API key and a
 * query fragment.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public interface IGiftCardBusiness
    {
        #region Gift card

        Task<IEnumerable<GiftCardItemModel>> GetGiftCardList(string customername, string apikey, string queryParameter);
        #endregion
    }
}
