/*
 * Forwards package lookups to RestCommonService.Current and returns each result unchanged, with
 * the customer name, API key and query text passed through as given.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Business.Common;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public class PackageBusiness : IPackageBusiness
    {
        #region Package

        /// <summary>
        /// Nothing is awaited, so the service call finishes before a completed task comes back.
        /// </summary>
        public async Task<IEnumerable<PackageGroupModel>> GetPackageList(string customername, string apikey)
        {
            var getPackageList = RestCommonService.Current.GetPackageList(customername, apikey);
            return getPackageList;
        }

        public async Task<IEnumerable<PackagePaymentModel>> GetPackagePaymentOptions(string customername, string apikey, string queryParameter)
        {
            var getPackagePaymentOptions = RestCommonService.Current.GetPackagePaymentOptions(
                   customername, apikey, queryParameter);
            return getPackagePaymentOptions;
        }
        #endregion
    }
}
