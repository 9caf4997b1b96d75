using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Create reports only whether the call succeeded; any response body is discarded.
    /// </summary>
    public static class CouponPrint
    {
        /// <summary>
        /// Yazıcı için basılmak istenen kuponun bilgilerini gönderir ve yazıcı ile kuponun basılmasını sağlar.
        /// </summary>
        /// <param name="couponPrint"></param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Create(Models.CouponPrint couponPrint)
        {
            // The result value and the success flag both come from the status code, so they always
            // agree.
            var response = await HttpBase.PostRaw("couponprint", couponPrint);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
        /// <summary>
        /// Yazıcı için basılmak istenen kuponun son basılanların listesini dönderir.
        /// </summary>
        /// <returns></returns>
        public static async Task<ApiResult<IEnumerable<Models.CouponPrint>>> GetList(int couponNumber, int giftId)
        {
            // The route segment is capitalised differently from Create's "couponprint"; the server
            // is expected to match either form.
            return await HttpBase.Get<IEnumerable<Models.CouponPrint>>($"CouponPrint/{couponNumber}?giftId={giftId}");
        }
    }
}
