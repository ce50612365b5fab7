using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public interface IFeatureListBusiness
    {
        #region Feature list

        /// <summary>
        /// The booking modules the business offers (appointment, class, membership, product,
        /// package, giftcard). Callers pass "" as the query.
        /// </summary>
        Task<IEnumerable<FeatureListItemModel>> GetModulesList(string customername, string apikey, string queryParameter);
        Task<IEnumerable<MobileBannerImagesModel>> GetMobileBannerImagesList(string customername, string apikey, string queryParameter);
        #endregion
    }
}
