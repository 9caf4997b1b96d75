using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Shares its name with Models.CouponData, so the model is always written fully qualified here.
    /// </summary>
    public static class CouponData
    {
        /// <summary>
        /// Kupon numarası geçerli mi kontrolü yapılır
        /// </summary>
        /// <param name="campaignId">Kampanya ID</param>
        /// <param name="couponNumber">Kupon Numarası</param>
        /// <returns></returns>
        public static async Task<ApiResult<Models.CouponData>> Get(int campaignId, int couponNumber)
        {
            // The trailing slash before the query string is part of the route as sent.
            return await HttpBase.Get<Models.CouponData>($"coupondata/{campaignId}/?couponNumber={couponNumber}");
        }
    }
}
