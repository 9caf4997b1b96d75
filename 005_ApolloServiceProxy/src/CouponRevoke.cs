using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Wraps the couponrevoke endpoints; the model type of the same name is always written fully
    /// qualified.
    /// </summary>
    public static class CouponRevoke
    {
        /// <summary>
        /// İptal edilen kuponların listesini dönderir
        /// </summary>
        /// <returns></returns>
        public static async Task<ApiResult<IEnumerable<Models.CouponRevoke>>> GetList()
        {
            return await HttpBase.Get<IEnumerable<Models.CouponRevoke>>("couponrevoke");
        }

        /// <summary>
        /// Verilmiş olan Kupon Revoke ID'sine ait Kupon İptali dönderir
        /// </summary>
        /// <param name="couponRevokeId">Kupon Revoke ID</param>
        /// <returns></returns>
        public static async Task<ApiResult<Models.CouponRevoke>> Get(int couponRevokeId)
        {
            return await HttpBase.Get<Models.CouponRevoke>($"couponrevoke/{couponRevokeId}");
        }
        /// <summary>
        /// Verilmiş olan kupon numarasını iptal eder.
        /// </summary>
        /// <param name="couponRevoke">Kupon iptal bilgileri</param>
        /// <returns></returns>
        public static async Task<ApiResult<Models.CouponRevoke>> Create(Models.CouponRevoke couponRevoke)
        {
            // Unlike the other Create calls, this one returns the record the server sends back.
            return await HttpBase.Post("couponrevoke", couponRevoke);
        }
    }
}
