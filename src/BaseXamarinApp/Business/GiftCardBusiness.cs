/*
 * Fetches the gift card list by handing its three arguments to RestCommonService.Current and
 * returning the sequence unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Business.Common;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public class GiftCardBusiness : IGiftCardBusiness
    {
        #region Gift card

        public async Task<IEnumerable<GiftCardItemModel>> GetGiftCardList(string customername, string apikey, string queryParameter)
        {
            // This runs synchronously; a service exception ends up in the returned task.
            var getGiftCardList = RestCommonService.Current.GetGiftCardList(
                   customername, apikey, queryParameter);
            return getGiftCardList;
        }
        #endregion
    }
}
