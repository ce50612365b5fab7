/*
 * Fetches the feature modules list and the mobile banner images from RestCommonService.Current. It
 * passes customername, apikey and queryParameter through unchanged and returns the service's
 * sequences.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Business.Common;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public class FeatureListBusiness : IFeatureListBusiness
    {
        #region Feature list

        public async Task<IEnumerable<FeatureListItemModel>> GetModulesList(string customername, string apikey, string queryParameter)
        {
            // No await is used, so the service call runs synchronously and its result is wrapped
            // in a completed task.
            var getModulesList = RestCommonService.Current.GetModulesList(
                   customername, apikey, queryParameter);
            return getModulesList;
        }

        public async Task<IEnumerable<MobileBannerImagesModel>> GetMobileBannerImagesList(string customername, string apikey, string queryParameter)
        {
            var getMobileBannerImagesList = RestCommonService.Current.GetMobileBannerImagesList(
                   customername, apikey, queryParameter);
            return getMobileBannerImagesList;
        }
        #endregion
    }
}
