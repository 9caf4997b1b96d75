using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Shops attached to content pages.
    /// </summary>
    public static class ContentPageIncludedShop
    {
        /// <summary>
        /// Gets list of shop id in content page for given content page id
        /// </summary>
        /// <param name="contentPageId">Content page id which to retrieve included shops</param>
        public static async Task<ApiResult<IEnumerable<Models.ContentPageIncludedShop>>> GetList(int contentPageId)
        {
            // Returns the shop entries for one page.
            return await HttpBase.Get<IEnumerable<Models.ContentPageIncludedShop>>($"contentPageIncludedshop/{contentPageId}");
        }  
        /// <summary>
        /// Creates new content page included shop for given content page id 
        /// </summary>
        /// <param name="contentPageId">Content page id which to include shop</param>
        /// <param name="contentPageIncludedShops">Set of shop ids belongs to include shop in content page</param>
        public static async Task<ApiResult<bool>> Create(int contentPageId, IEnumerable<string> contentPageIncludedShops)
        {
            // Sends the shop ids as a JSON array of strings. The page id in the path decides which
            // page they attach to.
            var responseMessage = await HttpBase.PostRaw($"contentPageIncludedshop/{contentPageId}",contentPageIncludedShops);
            return new ApiResult<bool>(responseMessage.IsSuccessStatusCode,responseMessage.StatusCode,responseMessage.IsSuccessStatusCode);
            
        }
    }
}
