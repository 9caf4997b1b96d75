using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// The gifts a quota gift covers, sent as one set per quota gift.
    /// </summary>
    public static class GiftQuotaGift
    {
        /// <summary>
        /// The set sent replaces the quota gift's links on the server, as the other included-item
        /// sets do; an empty set removes them all.
        /// </summary>
        public static async Task<ApiResult<bool>> Update(int quotaGiftId, IEnumerable<Models.GiftQuotaGift> giftQuotaGifts)
        {
            var response = await HttpBase.PostRaw($"giftquotagift/{quotaGiftId}", giftQuotaGifts);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
