/*
 * Forwards product list, single-product and inventory requests to RestCommonService.Current and
 * returns each result as the service gives it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Business.Common;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public class ProductBusiness : IProductBusiness
    {
        #region Product

        /// <summary>
        /// Runs the service call synchronously, since nothing is awaited, and wraps its result in
        /// an already completed task.
        /// </summary>
        public async Task<IEnumerable<ProductGroupModel>> GetProductList(string customername, string apikey)
        {
            var getProductList = RestCommonService.Current.GetProductList(customername, apikey);
            return getProductList;
        }

        public async Task<ProductItemModel> GetProductById(string customername, string apikey, string queryParameter)
        {
            var getProductById = RestCommonService.Current.GetProductById(
                   customername, apikey, queryParameter);
            return getProductById;
        }

        /// <summary>
        /// The caller's ProductInventoryModel goes to the service unchecked, so a null reaches it
        /// as null.
        /// </summary>
        public async Task<InventoryByOptionModel> GetInventoryByOption(ProductInventoryModel productInventoryModel)
        {
            var getInventoryByOption = RestCommonService.Current.GetInventoryByOption(productInventoryModel);
            return getInventoryByOption;
        }
        #endregion
    }
}
