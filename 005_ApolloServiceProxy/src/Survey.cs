/*
 * Proxies surveys, their answers and cloning through HttpBase. A survey is addressed by integer id
 * in the path, and reads can be scoped by a mobile phone. The list call picks an isActive value
 * from an ActivenessFilter and throws for other values. The answer calls filter by option and date
 * range. Writes other than Create reduce the reply to a success bool, and no state is kept between
 * calls.
 */
namespace ApolloServiceProxy
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Models;

    /// <summary>
    /// Survey access with an optional mobile phone filter. The phone is escaped into the query, and
    /// null becomes an empty value.
    /// </summary>
    public static class Survey
    {
        public static async Task<ApiResult<IEnumerable<Models.Survey>>> GetSurveyList(
            ActivenessFilter activeness = ActivenessFilter.All, string mobilePhone = null)
        {
            switch (activeness)
            {
                // All leaves isActive empty at the end of the query rather than omitting the key.
                case ActivenessFilter.All:
                    return await HttpBase.Get<IEnumerable<Models.Survey>>("survey?mobilePhone=" + mobilePhone.ToUrlString() + "&isActive=");
                case ActivenessFilter.OnlyActives:
                    return await HttpBase.Get<IEnumerable<Models.Survey>>(
                               "survey/?isActive=true&mobilePhone=" + mobilePhone.ToUrlString());
                case ActivenessFilter.OnlyPassives:
                    return await HttpBase.Get<IEnumerable<Models.Survey>>(
                               "survey/?isActive=false&mobilePhone=" + mobilePhone.ToUrlString());
                // Thrown for any filter value outside the three handled cases.
                default:
                    throw new ArgumentOutOfRangeException(nameof(activeness), activeness, null);
            }
        }

        /// <summary>
        /// Null skip and take interpolate as empty values, giving skip=&amp;take=. Skip 20 with
        /// take 10 gives skip=20&amp;take=10.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.SurveyAnswer>>> GetSurveyAnswersByOptionId(int surveyId, int optionId, DateTime startDate, DateTime endDate, int? skip = null, int? take = null)
        {
            return await HttpBase.Get<IEnumerable<Models.SurveyAnswer>>($"survey/{surveyId}/?optionId={optionId}&startDate={startDate.ToUrlString()}&endDate={endDate.ToUrlString()}&skip={skip}&take={take}");
        }

        /// <summary>
        /// Takes the same survey, option and date filters as GetSurveyAnswersByOptionId but without
        /// paging. It sends surveyId as a query value on survey/count instead of in the path.
        /// </summary>
        public static async Task<ApiResult<int>> GetSurveyAnswersCount(int surveyId, int optionId, DateTime startDate, DateTime endDate)
        {
            return await HttpBase.Get<int>($"survey/count/?surveyId={surveyId}&optionId={optionId}&startDate={startDate.ToUrlString()}&endDate={endDate.ToUrlString()}");
        }

        /// <summary>
        /// Post returns the answers typed like the request body; only its success flag is kept and
        /// turned into the bool result.
        /// </summary>
        public static async Task<ApiResult<bool>> CreateAnswers(IList<Models.SurveyAnswer> surveyAnswers, int surveyId, string mobilePhone)
        {
            ApiResult<IList<Models.SurveyAnswer>> result = await HttpBase.Post($"survey/{surveyId}/?mobilePhone={mobilePhone.ToUrlString()}", surveyAnswers);
            return new ApiResult<bool>(result.IsSuccessStatusCode, result.StatusCode, result.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<Models.Survey>> Get(int id, string mobilePhone = null)
        {
            return await HttpBase.Get<Models.Survey>($"survey/{id}?mobilePhone={mobilePhone.ToUrlString()}");
        }

        /// <summary>
        /// The PUT path carries no id, so the survey is identified only by the body.
        /// </summary>
        public static async Task<ApiResult<bool>> Update(Models.Survey survey)
        {
            var response = await HttpBase.PutRaw("survey", survey);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Partial update: only the given fields are patched on the survey whose id is in the path.
        /// </summary>
        public static async Task<ApiResult<bool>> Update(int id, Dictionary<string, dynamic> fields)
        {
            var response = await HttpBase.PatchRaw($"survey/{id}", fields);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<Models.Survey>> Create(Models.Survey survey)
        {
            return await HttpBase.Post("survey", survey);
        }

        /// <summary>
        /// Posts to the existing survey's id with the new title. The empty object only supplies a
        /// body, and the title goes escaped into the query.
        /// </summary>
        public static async Task<ApiResult<bool>> Clone(int id, string title)
        {
            var response = await HttpBase.PostRaw($"survey/{id}?title={title.ToUrlString()}", new object());
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
