/*
 * Proxies the shop endpoint, where a shop is identified by its board name. The list, count and
 * paged-list calls turn an ActivenessFilter into an isActive query value through the same
 * three-way switch, and they throw for any other filter value. Single-shop reads and writes pass
 * the board name through ToUrlString. Write calls reduce the response to a success bool. No state
 * is kept between calls.
 */
namespace ApolloServiceProxy
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Models;

    public static class Shop
    {
        /// <summary>
        /// transactionType is interpolated directly, so null gives transactionType= with no value,
        /// and boardName is always sent empty.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.Shop>>> GetList(
            ActivenessFilter activeness = ActivenessFilter.All, int? transactionType = null)
        {
            switch (activeness)
            {
                // All sends isActive with an empty value instead of leaving the key out.
                case ActivenessFilter.All:
                    return await HttpBase
                               .Get<IEnumerable<Models.Shop>>(
                                   $"shop/?transactionType={transactionType}&isActive=&boardName=" );
                case ActivenessFilter.OnlyActives:
                    return await HttpBase
                               .Get<IEnumerable<Models.Shop>>(
                                   $"shop/?isActive=true&transactionType={transactionType}&boardName=" );
                case ActivenessFilter.OnlyPassives:
                    return await HttpBase
                               .Get<IEnumerable<Models.Shop>>(
                                   $"shop/?isActive=false&transactionType={transactionType}&boardName=" );
                // Reached only by a value outside the three handled cases, such as an integer cast
                // to ActivenessFilter.
                default:
                    throw new ArgumentOutOfRangeException(nameof(activeness), activeness, null);
            }
        }

        /// <summary>
        /// Uses the same activeness and board filters as GetPagedList, so its result can size the
        /// pages; a count of 45 with take 20 needs three pages.
        /// </summary>
        public static async Task<ApiResult<int>> GetCount(
            ActivenessFilter activeness = ActivenessFilter.All, string boardName = null)
        {
            switch (activeness)
            {
                case ActivenessFilter.All:
                    return await HttpBase.Get<int>("shop/count/?boardName=" + boardName.ToUrlString() + "&isActive=");
                case ActivenessFilter.OnlyActives:
                    return await HttpBase.Get<int>(
                               "shop/count/?isActive=true&boardName=" + boardName.ToUrlString());
                case ActivenessFilter.OnlyPassives:
                    return await HttpBase.Get<int>(
                               "shop/count/?isActive=false&boardName=" + boardName.ToUrlString());
                default:
                    throw new ArgumentOutOfRangeException(nameof(activeness), activeness, null);
            }
        }

        /// <summary>
        /// Paging goes in the $skip and $take keys. The defaults give $skip=0&amp;$take=20, and
        /// skip 40 with take 20 returns the third page of 20. Unlike GetList and GetCount, the All
        /// case omits isActive entirely.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.Shop>>> GetPagedList(
            ActivenessFilter activeness = ActivenessFilter.All, string boardName = null,
            int? skip = 0, int? take = 20)
        {
            switch (activeness)
            {
                case ActivenessFilter.All:
                    return await HttpBase.Get<IEnumerable<Models.Shop>>(
                        $"shop/?boardName={boardName.ToUrlString()}&$skip={skip}&$take={take}");
                case ActivenessFilter.OnlyActives:
                    return await
                        HttpBase.Get<IEnumerable<Models.Shop>>(
                            $"shop/?isActive=true&boardName={boardName.ToUrlString()}&$skip={skip}&$take={take}");
                case ActivenessFilter.OnlyPassives:
                    return await
                        HttpBase.Get<IEnumerable<Models.Shop>>(
                            $"shop/?isActive=false&boardName={boardName.ToUrlString()}&$skip={skip}&$take={take}");
                default:
                    throw new ArgumentOutOfRangeException(nameof(activeness), activeness, null);
            }
        }

        public static async Task<ApiResult<Models.Shop>> Get(string boardName)
        {
            return await HttpBase.Get<Models.Shop>("shop/?id=" + boardName.ToUrlString());
        }

        public static async Task<ApiResult<IEnumerable<Models.Shop>>> Create(IEnumerable<Models.Shop> shop)
        {
            return await HttpBase.Post("shop", shop);
        }

        /// <summary>
        /// The shop is found by originalBoardName, so the body may carry a new board name.
        /// </summary>
        public static async Task<ApiResult<bool>> Update(string originalBoardName, Models.Shop shop)
        {
            var response = await HttpBase.PutRaw("shop/?id=" + originalBoardName.ToUrlString(), shop);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Here the board name goes into the path, while Get, the PUT Update and Delete pass it as
        /// the id query value.
        /// </summary>
        public static async Task<ApiResult<bool>> Update(string boardName, Dictionary<string, dynamic> fields)
        {
            var response = await HttpBase.PatchRaw("shop/" + boardName.ToUrlString(), fields);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Delete(string boardName)
        {
            var response = await HttpBase.DeleteRaw("shop/?id=" + boardName.ToUrlString());
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Reads from the sector endpoint filtered by shopBoardName, not from the shop endpoint.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.Sector>>> GetSectors(string boardName)
        {
            return await HttpBase.Get<IEnumerable<Models.Sector>>(
                       "sector/?shopBoardName=" + boardName.ToUrlString());
        }
    }
}
