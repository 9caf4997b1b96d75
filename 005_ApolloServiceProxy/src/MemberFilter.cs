/*
 * Proxies the member filter endpoints: create, read, list, update and delete saved filters, plus
 * reading filter definitions. GetDefinitions is the only call that does more than forward. After
 * fetching the definition rows, it fills the option lists of occupation-based rows from the
 * Occupation proxy, so it may issue several requests in sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    public static class MemberFilter
    {
        public static async Task<ApiResult<Models.MemberFilter>> Create(Models.MemberFilter memberFilter)
        {
            return await HttpBase.Post<Models.MemberFilter>("MemberFilter", memberFilter);
        }

        public static async Task<ApiResult<bool>> Delete(string guid)
        {
            // The result value mirrors the success flag, and the status code tells failures apart.
            var response = await HttpBase.DeleteRaw($"memberfilter/{guid}");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Returns a list even though a single guid is given.
        /// </summary>
        public static async Task<ApiResult<IList<Models.MemberFilter>>> Get(string guid)
        {
            return await HttpBase.Get<IList<Models.MemberFilter>>($"memberfilter/{guid}");
        }

        public static async Task<ApiResult<IList<MemberFilterRow>>> GetDefinitions()
        {
            var rowsResponse=await HttpBase.Get<IList<MemberFilterRow>>("memberfilter/definitions");

            // A failed definitions call is returned unchanged, with no occupation lookup.
            if (!rowsResponse.IsSuccessStatusCode) return rowsResponse;

            foreach (var memberFilterRow in rowsResponse.Result)
            {
                switch (memberFilterRow.CollectionFillType)
                {
                    case MemberFilterCollectionFillTypes.Occupations:
                        // The occupation list is fetched again for each Occupations row; it is not
                        // reused across rows.
                        var occupationsResponse=await Occupation.GetList();
                        // A failed occupation lookup throws rather than returning an ApiResult, so
                        // callers must catch ApplicationException here.
                        if (!occupationsResponse.IsSuccessStatusCode) throw new ApplicationException();

                        // Each occupation name is passed as both constructor arguments of its
                        // option, and the result replaces any options the row already had.
                        memberFilterRow.CollectionOptions = occupationsResponse.Result.Select(o=> new MemberFilterCollectionElement(o.Name,o.Name)).ToList();

                        break;
                    case MemberFilterCollectionFillTypes.None:
                    case MemberFilterCollectionFillTypes.Static:
                    case MemberFilterCollectionFillTypes.CampaignWithLabel:
                    case MemberFilterCollectionFillTypes.Campaign:
                    case MemberFilterCollectionFillTypes.TransactionTypeWithLabel:
                    case MemberFilterCollectionFillTypes.TransactionType:
                        //Do nothing, because these are filled on server side
                        break;
                    default:
                        // An enum value not listed here makes the whole call throw.
                        throw new ArgumentOutOfRangeException();
                }
            }

            return rowsResponse;
        }

        public static async Task<ApiResult<IList<Models.MemberFilter>>> GetList()
        {
            return await HttpBase.Get<IList<Models.MemberFilter>>("memberfilter/");
        }

        public static async Task<ApiResult<bool>> Update(Models.MemberFilter memberFilter)
        {
            // The URL key comes from memberFilter.Guid, so it must be set before calling.
            var response=await HttpBase.PutRaw($"memberfilter/{memberFilter.Guid}", memberFilter);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
