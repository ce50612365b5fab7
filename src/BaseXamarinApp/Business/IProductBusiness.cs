using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public interface IProductBusiness
    {
        #region Product

        /// <summary>
        /// Products in groups.
        /// </summary>
        Task<IEnumerable<ProductGroupModel>> GetProductList(string customername, string apikey);
        /// <summary>
        /// The callers pass "&amp;productId=.." or "".
        /// </summary>
        Task<ProductItemModel> GetProductById(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The stock of the chosen option combination. The request carries its own requestType
        /// "getInventoryByOption" and credentials. An InvenotryId of 0 means no inventory record.
        /// </summary>
        Task<InventoryByOptionModel> GetInventoryByOption(ProductInventoryModel productInventoryModel);
        #endregion
    }
}
