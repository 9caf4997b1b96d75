/*
 * Proxies survey questions for one survey, which can be read with optional phone, date and answer
 * filters. The batch writes, the field patch and the delete all reduce the reply to a success
 * bool.
 */
namespace ApolloServiceProxy
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Models;

    public static class SurveyQuestion
    {
        /// <summary>
        /// includeAnswers is written by bool.ToString, so the default sends includeAnswers=True.
        /// The phone and both dates pass through ToUrlString even when null.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.SurveyQuestion>>> GetSurveyQuestionList(int surveyId, string mobilePhone = null, DateTime? startDate = null, DateTime? endDate = null, bool includeAnswers = true)
        {
	        return await HttpBase.Get<IEnumerable<Models.SurveyQuestion>>($"surveyquestion/{surveyId}?mobilePhone={mobilePhone.ToUrlString()}&startDate={startDate.ToUrlString()}&endDate={endDate.ToUrlString()}&includeAnswers={includeAnswers}");
        }

        /// <summary>
        /// Sends only the date filters. A caller picks this overload by passing a DateTime? rather
        /// than a string as the second argument.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.SurveyQuestion>>> GetSurveyQuestionList(int surveyId, DateTime? startDate = null, DateTime? endDate = null)
        {
	        return await HttpBase.Get<IEnumerable<Models.SurveyQuestion>>($"surveyquestion/{surveyId}?startDate={startDate.ToUrlString()}&endDate={endDate.ToUrlString()}");
        }

        public static async Task<ApiResult<bool>> Update(IEnumerable<Models.SurveyQuestion> surveyQuestions)
        {
            var response = await HttpBase.PutRaw("surveyquestion", surveyQuestions);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
        
        /// <summary>
        /// Patches only the given fields of the question with this id.
        /// </summary>
        public static async Task<ApiResult<bool>> Update(int id, Dictionary<string, dynamic> fields)
        {
	        var response = await HttpBase.PatchRaw($"surveyquestion/{id}", fields);
	        return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Posts the whole collection to the same path that Update puts it to; the two differ only
        /// in HTTP verb.
        /// </summary>
        public static async Task<ApiResult<bool>> CreateAndUpdate(IEnumerable<Models.SurveyQuestion> surveyQuestions)
        {
            var response = await HttpBase.PostRaw("surveyquestion", surveyQuestions);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Delete(int id)
        {
            var response = await HttpBase.DeleteRaw($"surveyquestion/{id}");
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
