/*
 * Reads and writes the shops linked to a point quota, mirroring MultiplierIncludedShop but on the
 * pointQuotaincludedshop path. Create posts the whole collection for one quota and transaction
 * type, with the enum written as its name. It returns only the success flag with the status code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Includes Shops , Shop groups and Shop Types
    /// </summary>
    public static class PointQuotaIncludedShop
    {
        public static async Task<ApiResult<IEnumerable<Models.PointQuotaIncludedShop>>> GetList(int pointQuotaId)
        {
            return await HttpBase.Get<IEnumerable<Models.PointQuotaIncludedShop>>($"pointQuotaincludedshop/{pointQuotaId}");
        }

        public static async Task<ApiResult<bool>> Create(int pointQuotaId, TransactionType transactionType, IEnumerable<Models.PointQuotaIncludedShop> pointQuotaIncludedShops)
        {
            var response = await HttpBase.PostRaw($"pointQuotaincludedshop/{pointQuotaId}?transactionType={transactionType}", pointQuotaIncludedShops);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
