/*
 * Serves the cart pages: counting, listing, saving, updating and deleting cart lines, looking up
 * shipping prices, store credit and four kinds of coupon, fetching the cancellation and shipping
 * policy, and checking out. Each method hands its arguments to the same-named method on
 * RestCommonService.Current and returns its answer. Nothing is awaited, so the HTTP request
 * completes on the calling thread and the task comes back already finished, carrying any exception
 * the request threw. Nothing is cached between calls, so a count read after a save shows the
 * portal's state at that moment.
 */
using System.Threading.Tasks;
using BaseXamarinApp.Business.Common;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    /// <summary>
    /// Pass-through to RestCommonService.Current. Also resolved as the concrete class for the
    /// login business, which forwards its cart calls here.
    /// </summary>
    public class CartBusiness : ICartBusiness
    {
        #region Cart

        /// <summary>
        /// The count arrives as a JSON number, so a body of 3 gives the int 3; a non-numeric body
        /// faults the returned task.
        /// </summary>
        public async Task<int> GetCartCount(string customername, string apikey, string queryParameter)
        {
            var getCartCount = RestCommonService.Current.GetCartCount(
                   customername, apikey, queryParameter);
            return getCartCount;
        }

        /// <summary>
        /// Although this deletes, the service sends it as a GET read; the bool is the portal's own
        /// true or false answer.
        /// </summary>
        public async Task<bool> DeleteAllCartItems(string customername, string apikey, string queryParameter)
        {
            var deleteAllCartItems = RestCommonService.Current.DeleteAllCartItems(
                   customername, apikey, queryParameter);
            return deleteAllCartItems;
        }

        /// <summary>
        /// The service adds the request type and the credentials to the cart model's fields before
        /// posting; the response model is returned as the portal filled it.
        /// </summary>
        public async Task<SaveCartResponseModel> SavetoCart(string customername, string apikey, CartModel cartModel)
        {
            var savetoCart = RestCommonService.Current.SavetoCart(
                   customername, apikey, cartModel);
            return savetoCart;
        }

        /// <summary>
        /// The credit is parsed as a double, so a body of 12.5 gives 12.5.
        /// </summary>
        public async Task<double> GetInstoreCreditAmount(string customername, string apikey, string queryParameter)
        {
            var getInstoreCreditAmount = RestCommonService.Current.GetInstoreCreditAmount(
                   customername, apikey, queryParameter);
            return getInstoreCreditAmount;
        }

        public async Task<ShippingPriceModel> GetShippingPrice(string customername, string apikey, string queryParameter)
        {
            var getShippingPrice = RestCommonService.Current.GetShippingPrice(
                   customername, apikey, queryParameter);
            return getShippingPrice;
        }

        /// <summary>
        /// The promo, Groupon, gift card and referral lookups below share one shape: a GET read
        /// with its own request type, answered by a single object of its own model.
        /// </summary>
        public async Task<PromoCodeCouponModel> GetPromoCodeCoupon(string customername, string apikey, string queryParameter)
        {
            var getPromoCodeCoupon = RestCommonService.Current.GetPromoCodeCoupon(
                   customername, apikey, queryParameter);
            return getPromoCodeCoupon;
        }

        public async Task<GrouponCouponModel> GetGrouponCodeCouponValue(string customername, string apikey, string queryParameter)
        {
            var getGrouponCodeCouponValue = RestCommonService.Current.GetGrouponCodeCouponValue(
                   customername, apikey, queryParameter);
            return getGrouponCodeCouponValue;
        }

        public async Task<GiftCardCouponModel> GetGiftCardCoupon(string customername, string apikey, string queryParameter)
        {
            var getGiftCardCoupon = RestCommonService.Current.GetGiftCardCoupon(
                   customername, apikey, queryParameter);
            return getGiftCardCoupon;
        }

        public async Task<ReferralCodeCouponModel> GetReferralCodeCoupon(string customername, string apikey, string queryParameter)
        {
            var getReferralCodeCoupon = RestCommonService.Current.GetReferralCodeCoupon(
                   customername, apikey, queryParameter);
            return getReferralCodeCoupon;
        }

        /// <summary>
        /// The JSON goes out unchanged and must hold its own requestType and credentials; the
        /// answer is whatever JSON string the portal sends.
        /// </summary>
        public async Task<string> UpdateCartItemQuantity(string json)
        {
            var updateCartItemQuantity = RestCommonService.Current.UpdateCartItemQuantity(json);
            return updateCartItemQuantity;
        }

        public async Task<CancellationAndShippingPolicyModel> GetCancellationAndShippingPolicy(string customername, string apikey, string queryParameter)
        {
            var getCancellationAndShippingPolicy = RestCommonService.Current.GetCancellationAndShippingPolicy(
                   customername, apikey, queryParameter);
            return getCancellationAndShippingPolicy;
        }

        /// <summary>
        /// Posted like the quantity update: the caller builds the whole request JSON, and the
        /// portal's string answer is returned unaltered.
        /// </summary>
        public async Task<string> CartCheckout(string json)
        {
            var cartCheckout = RestCommonService.Current.CartCheckout(json);
            return cartCheckout;
        }

        /// <summary>
        /// Each CartGroupModel passes through the service's GroupJsonConverter, which reads it as a
        /// group of rows only when the model derives from List or ObservableCollection.
        /// </summary>
        public async Task<System.Collections.Generic.IEnumerable<CartGroupModel>> GetCartItems(string customername, string apikey, string queryParameter)
        {
            var getCartItems = RestCommonService.Current.GetCartItems(
                   customername, apikey, queryParameter);
            return getCartItems;
        }

        public async Task<bool> DeleteCartItem(string customername, string apikey, string queryParameter)
        {
            var deleteCartItem = RestCommonService.Current.DeleteCartItem(
                   customername, apikey, queryParameter);
            return deleteCartItem;
        }
        #endregion
    }
}
