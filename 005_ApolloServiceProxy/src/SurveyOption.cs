/*
 * Proxies survey options, which belong to a question and can be read plain or with percentages
 * over an optional date range and member filter. Writes take whole collections or a single id and
 * report only whether the response status was successful.
 */
namespace ApolloServiceProxy
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Models;

    public static class SurveyOption
    {
        /// <summary>
        /// questionId is a path segment, and a null optionId is sent as an empty value, as in
        /// surveyoption/3/?optionId=.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.SurveyOption>>> GetSurveyOptionList(int questionId, int? optionId = null)
        {
	        return await HttpBase.Get<IEnumerable<Models.SurveyOption>>($"surveyoption/{questionId}/?optionId={optionId}");
        }
        
        /// <summary>
        /// Every argument here is a query value. The null-conditional calls turn a missing date
        /// into null, which interpolates as empty, and a null memberFilterId also leaves its key
        /// empty.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.SurveyOption>>> GetSurveyOptionListWithPercent(int questionId, int? optionId = null, DateTime? startDate = null, DateTime? endDate = null, Guid? memberFilterId = null)
        {
	        return await HttpBase.Get<IEnumerable<Models.SurveyOption>>($"surveyoption/?questionId={questionId}&optionId={optionId}&startDate={startDate?.ToUrlString()}&endDate={endDate?.ToUrlString()}&memberFilterId={memberFilterId}");
        }

        public static async Task<ApiResult<bool>> Update(IEnumerable<Models.SurveyOption> surveyOptions)
        {
            var response = await HttpBase.PutRaw("surveyoption", surveyOptions);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
        
        public static async Task<ApiResult<bool>> Update(int id, Dictionary<string, dynamic> fields)
        {
	        var response = await HttpBase.PatchRaw($"surveyoption/{id}", fields);
	        return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// This Create uses PostRaw and keeps only the success flag, so no created options come
        /// back to the caller.
        /// </summary>
        public static async Task<ApiResult<bool>> Create(IEnumerable<Models.SurveyOption> surveyOptions)
        {
            var response = await HttpBase.PostRaw("surveyoption", surveyOptions);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Delete(int id)
        {
            var response = await HttpBase.DeleteRaw($"surveyoption/{id}");
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
        
    }
}
