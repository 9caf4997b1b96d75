using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Stock movements of a gift: each one adds (or, when negative, removes) stock.
    /// </summary>
    public static class GiftStockMovement
    {
        public static async Task<ApiResult<IEnumerable<Models.GiftStockMovement>>> GetListByGiftId(int giftId)
        {
            return await HttpBase.Get<IEnumerable<Models.GiftStockMovement>>($"giftstockmovement/?giftId={giftId}");
        }

        public static async Task<ApiResult<Models.GiftStockMovement>> Create(Models.GiftStockMovement model)
        {
            return await HttpBase.Post("giftstockmovement", model);
        }
    }
}
