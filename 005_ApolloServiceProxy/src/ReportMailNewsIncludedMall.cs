/*
 * Wraps the ReportMailNewsIncludedMall REST resource in static async calls. Each call builds a
 * relative path, hands it to HttpBase and returns an ApiResult. Reads and the single-model create
 * return the deserialized model. Updates, deletes and the batch create turn only the response's
 * success status into a bool. The class holds no fields, so the calls share no state and need no
 * particular order.
 */
namespace ApolloServiceProxy
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Models;

    public static class ReportMailNewsIncludedMall
    {
        /// <summary>
        /// The model type is written as Models.ReportMailNewsIncludedMall because, inside this
        /// same-named proxy class, the bare name would resolve to the class itself.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.ReportMailNewsIncludedMall>>> GetList()
        {
            return await HttpBase.Get<IEnumerable<Models.ReportMailNewsIncludedMall>>(
                       $"ReportMailNewsIncludedMall/");
        }
        
        public static async Task<ApiResult<IEnumerable<Models.ReportMailNewsIncludedMall>>> GetList(int reportMailNewsId)
        {
            return await HttpBase.Get<IEnumerable<Models.ReportMailNewsIncludedMall>>(
                       $"ReportMailNewsIncludedMall/?reportMailNewsId={reportMailNewsId}");
        }

        public static async Task<ApiResult<Models.ReportMailNewsIncludedMall>> Get(Guid id)
        {
            return await HttpBase.Get<Models.ReportMailNewsIncludedMall>(
                       $"ReportMailNewsIncludedMall/{id}");
        }

        public static async Task<ApiResult<Models.ReportMailNewsIncludedMall>> Create(Models.ReportMailNewsIncludedMall model)
        {
            return await HttpBase.Post("ReportMailNewsIncludedMall", model);
        }

        public static async Task<ApiResult<bool>> Update(Models.ReportMailNewsIncludedMall model)
        {
            var response = await HttpBase.PutRaw("ReportMailNewsIncludedMall", model);
            // The success flag is passed both as the status and as the value, so the bool payload
            // is true exactly when IsSuccessStatusCode was.
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Delete(Guid id)
        {
            var response = await HttpBase.DeleteRaw($"ReportMailNewsIncludedMall/{id}");
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// This batch overload posts the whole collection with the id in the query, so id 7 gives
        /// ReportMailNewsIncludedMall/?id=7. It reports only success and does not echo back created
        /// records.
        /// </summary>
        public static async Task<ApiResult<bool>> Create(int id, IEnumerable<Models.ReportMailNewsIncludedMall> enumerable)
        {
            var response = await HttpBase.PostRaw($"ReportMailNewsIncludedMall/?id={id}", enumerable);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
