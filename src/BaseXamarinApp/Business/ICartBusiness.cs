using System.Threading.Tasks;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    /// <summary>
    /// The customer's cart on the portal: count, add, empty, coupons, shipping and checkout.
    /// Every queryParameter is a fragment beginning with "&amp;", sent on unchanged.
    /// </summary>
    public interface ICartBusiness
    {
        #region Cart

        Task<int> GetCartCount(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Empties the customer's cart; true when done.
        /// </summary>
        Task<bool> DeleteAllCartItems(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Adds one cart line. The reply's message, trimmed and upper-cased, is "CART ADDED" (or
        /// "CART ITEM UPDATED") on success; otherwise it holds "DUPLICATE", "PAYMENT" or the
        /// deal-site refusal text that the pages look for.
        /// </summary>
        Task<SaveCartResponseModel> SavetoCart(string customername, string apikey, CartModel cartModel);
        /// <summary>
        /// The customer's in-store credit in currency units; 0 or less means none.
        /// </summary>
        Task<double> GetInstoreCreditAmount(string customername, string apikey, string queryParameter);
        Task<ShippingPriceModel> GetShippingPrice(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The cart page passes "&amp;customerId=..&amp;code=..&amp;type=1". An Amount of 0 means the
        /// code was refused and Message says why.
        /// </summary>
        Task<PromoCodeCouponModel> GetPromoCodeCoupon(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Same fragment with type=2 (deal-site code).
        /// </summary>
        Task<GrouponCouponModel> GetGrouponCodeCouponValue(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Same fragment with type=3 (gift card).
        /// </summary>
        Task<GiftCardCouponModel> GetGiftCardCoupon(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Same fragment with type=4 (referral code).
        /// </summary>
        Task<ReferralCodeCouponModel> GetReferralCodeCoupon(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Posts the caller's "modifyCartItemQuantity" JSON; "cart updated" (any case) on success.
        /// </summary>
        Task<string> UpdateCartItemQuantity(string json);
        Task<CancellationAndShippingPolicyModel> GetCancellationAndShippingPolicy(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Posts the caller's "completeOrder" JSON. Returns the order's invoice number; empty
        /// means it failed, and "0" means the card was refused.
        /// </summary>
        Task<string> CartCheckout(string json);
        /// <summary>
        /// The cart page's lines, in groups; the fragment is "&amp;customerId=..".
        /// </summary>
        Task<System.Collections.Generic.IEnumerable<CartGroupModel>> GetCartItems(string customername, string apikey, string queryParameter);
        /// <summary>
        /// Removes one cart line ("&amp;customerId=..&amp;cartId=.."); true when done.
        /// </summary>
        Task<bool> DeleteCartItem(string customername, string apikey, string queryParameter);
        #endregion
    }
}
