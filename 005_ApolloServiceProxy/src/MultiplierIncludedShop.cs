/*
 * Reads and writes the set of shops linked to a multiplier. Create posts the whole collection for
 * one multiplier and transaction type in a single call, with the enum written as its name in the
 * query. It returns only the success flag with the status code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Includes Shops , Shop groups and Shop Types
    /// </summary>
    public static class MultiplierIncludedShop
    {
        public static async Task<ApiResult<IEnumerable<Models.MultiplierIncludedShop>>> GetList(int multiplierId)
        {
            return await HttpBase.Get<IEnumerable<Models.MultiplierIncludedShop>>($"multiplierincludedshop/{multiplierId}");
        }

        public static async Task<ApiResult<bool>> Create(int multiplierId, TransactionType transactionType, IEnumerable<Models.MultiplierIncludedShop> multiplierIncludedShops)
        {
            var response = await HttpBase.PostRaw($"multiplierincludedshop/{multiplierId}?transactionType={transactionType}", multiplierIncludedShops);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
