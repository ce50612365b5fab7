/*
 * Declares the package reads, shaped like the membership ones. The grouped list needs only the
 * customer name and API key, and payment options take a query fragment naming one package.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public interface IPackageBusiness
    {
        #region Package

        /// <summary>
        /// Packages in groups.
        /// </summary>
        Task<IEnumerable<PackageGroupModel>> GetPackageList(string customername, string apikey);
        /// <summary>
        /// The page passes "&amp;packageId=..".
        /// </summary>
        Task<IEnumerable<PackagePaymentModel>> GetPackagePaymentOptions(string customername, string apikey, string queryParameter);
        #endregion
    }
}
