using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Wrappers over the shops-in-campaign endpoints.
    /// </summary>
    public static class CampaignIncludedShop
    {
        /// <summary>
        /// Gets detail list of shops included in campaign
        /// </summary>
        /// <param name="campaignId">Campaign id to retrieve included shops</param>
        /// <returns>GetList of CampaignIncludedShops class object</returns>
        public static async Task<ApiResult<IEnumerable<Models.CampaignIncludedShop>>> GetList(int campaignId)
        {
            // Returns the shops attached to one campaign.
            return await HttpBase.Get<IEnumerable<Models.CampaignIncludedShop>>($"campaignincludedshop/{campaignId}");
        }

        /// <summary>
        /// Post sets of added shops to campaign with transactionType 
        /// </summary>
        /// <param name="campaignId">Campaign id to make add shops to</param>
        /// <param name="transactionType">Which TransactionType's to restrict for adding shops(Point or coupon)</param>
        /// <param name="campaignIncludedShops">sets of shops to add for selected campaign with transaction type</param>
        public static async Task<ApiResult<bool>> Create(int campaignId,
            TransactionType transactionType, IEnumerable<Models.CampaignIncludedShop> campaignIncludedShops)
        {
            // The transaction type enum is written by name into the query string. The shop list
            // goes as the JSON body.
            var responseMessage = await HttpBase.PostRaw($"campaignincludedshop/{campaignId}?transactionType={transactionType}", campaignIncludedShops);
            return new ApiResult<bool>(responseMessage.IsSuccessStatusCode,responseMessage.StatusCode,responseMessage.IsSuccessStatusCode);
        }
    }
}
