/*
 * Offers a second set of static calls against the same ReportMailNewsIncludedMall endpoint and
 * model as the ReportMailNewsIncludedMall proxy, each returning an ApiResult built from HttpBase.
 * It differs in GetList, which puts the news id in the path. It also has no parameterless list and
 * no batch create.
 */
namespace ApolloServiceProxy
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Models;

    public static class ReportMailNewsIncludedMallMall
    {
        /// <summary>
        /// The id goes in as a path segment, so 12 yields ReportMailNewsIncludedMall/12, the same
        /// path shape Get uses for a Guid.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.ReportMailNewsIncludedMall>>> GetList(int reportMailNewsId)
        {
            return await HttpBase.Get<IEnumerable<Models.ReportMailNewsIncludedMall>>(
                       $"ReportMailNewsIncludedMall/{reportMailNewsId}");
        }

        public static async Task<ApiResult<Models.ReportMailNewsIncludedMall>> Get(Guid id)
        {
            return await HttpBase.Get<Models.ReportMailNewsIncludedMall>($"ReportMailNewsIncludedMall/{id}");
        }

        public static async Task<ApiResult<Models.ReportMailNewsIncludedMall>> Create(Models.ReportMailNewsIncludedMall model)
        {
            return await HttpBase.Post("ReportMailNewsIncludedMall", model);
        }

        public static async Task<ApiResult<bool>> Update(Models.ReportMailNewsIncludedMall model)
        {
            var response = await HttpBase.PutRaw("ReportMailNewsIncludedMall", model);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Delete(Guid id)
        {
            var response = await HttpBase.DeleteRaw($"ReportMailNewsIncludedMall/{id}");
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
