/*
 * Reads, creates, updates and deletes ReportMailNews records over one route. List, Get and Create
 * pass HttpBase's typed ApiResult through unchanged. Update and Delete keep only the success flag
 * and status code of the raw response.
 */
using Models;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace ApolloServiceProxy
{
    public static class ReportMailNews
    {
        public static async Task<ApiResult<IEnumerable<Models.ReportMailNews>>> GetList()
        {
            return await HttpBase.Get<IEnumerable<Models.ReportMailNews>>($"ReportMailNews/");
        }

        public static async Task<ApiResult<Models.ReportMailNews>> Get(int id)
        {
            return await HttpBase.Get<Models.ReportMailNews>($"ReportMailNews/{id}");
        }

        public static async Task<ApiResult<Models.ReportMailNews>> Create(Models.ReportMailNews model)
        {
            return await HttpBase.Post<Models.ReportMailNews>($"ReportMailNews", model);
        }

        public static async Task<ApiResult<bool>> Update(Models.ReportMailNews model)
        {
            // No id appears in the URL, so the record is identified only by what the model carries
            // in the body.
            HttpResponseMessage res = await HttpBase.PutRaw<Models.ReportMailNews>($"ReportMailNews", model);
            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Delete(int id)
        {
            // The id goes in the path. IsSuccessStatusCode fills both bool arguments, so a failed
            // delete reports false with its status code.
            HttpResponseMessage res = await HttpBase.DeleteRaw($"ReportMailNews/{id}");
            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode);
        }
    }
}
