/*
 * Proxies survey waiting images, which are listed in full, created from a model and deleted by
 * Guid. This class has no update call.
 */
namespace ApolloServiceProxy
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Models;

    public static class SurveyWaitingImage
    {
        public static async Task<ApiResult<IEnumerable<Models.SurveyWaitingImage>>> GetList()
        {
            return await HttpBase.Get<IEnumerable<Models.SurveyWaitingImage>>($"SurveyWaitingImage/");
        }

        public static async Task<ApiResult<Models.SurveyWaitingImage>> Create(Models.SurveyWaitingImage model)
        {
            return await HttpBase.Post("SurveyWaitingImage", model);
        }

        /// <summary>
        /// The Guid is interpolated in its default hyphenated form as the last path segment.
        /// </summary>
        public static async Task<ApiResult<bool>> Delete(Guid id)
        {
            var response = await HttpBase.DeleteRaw($"SurveyWaitingImage/{id}");
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
