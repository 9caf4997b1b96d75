/*
 * Links sectors and shops from both directions through HttpBase. Each call is keyed by a name
 * passed through ToUrlString, and only the success flag comes back.
 */
namespace ApolloServiceProxy
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Models;
    
    public static class SectorIncludedShop
    {
        public static async Task<ApiResult<IEnumerable<Models.SectorIncludedShop>>> GetList(string sectorName)
        {
            return await HttpBase.Get<IEnumerable<Models.SectorIncludedShop>>(
                       "sectorincludedshop?sectorName=" + sectorName.ToUrlString());
        }


        /// <summary>
        /// Posts the full link records for one sector, with the sector named in the query.
        /// </summary>
        public static async Task<ApiResult<bool>> Create(string sectorName,
            IEnumerable<Models.SectorIncludedShop> sectorIncludedShops)
        {
            var response =
                await HttpBase.PostRaw("sectorincludedshop?sectorName=" + sectorName.ToUrlString(), sectorIncludedShops);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
        
        /// <summary>
        /// This is the other direction: the shop's board name goes in the query and plain sector
        /// strings form the body, posted to the shop endpoint. The element type of the list decides
        /// which Create overload is picked.
        /// </summary>
        public static async Task<ApiResult<bool>> Create(string shopBoardName, IEnumerable<string> sectorIncludedShops)
        {
            var response =
                await HttpBase.PostRaw("shop/sectorinclude?boardName=" + shopBoardName.ToUrlString(), sectorIncludedShops);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

    }
}
