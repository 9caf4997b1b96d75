using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    public class Campaign
    {
        /// <summary>
        /// Gets ( active(true) / passive(false) / all(0) ) campaign's current state
        /// </summary>
        /// <param name="activeness">active/passive/all</param>
        /// <returns>List of Campaigns</returns>
        public static async Task<ApiResult<IEnumerable<Models.Campaign>>> GetList(ActivenessFilter activeness = ActivenessFilter.All)
        {
            // Each filter maps to a fixed isActive query value, and All sends it empty. Any enum
            // value outside these three throws rather than sending an unfiltered request.
            switch (activeness)
            {
                case ActivenessFilter.All:
                    // The empty isActive value is what the server receives for "all"; the server
                    // decides how an empty filter is treated.
                    return await HttpBase.Get<IEnumerable<Models.Campaign>>($"campaign" + "?isActive=");
                case ActivenessFilter.OnlyActives:
                    return await HttpBase.Get<IEnumerable<Models.Campaign>>($"campaign" + "?isActive=true");
                case ActivenessFilter.OnlyPassives:
                    return await HttpBase.Get<IEnumerable<Models.Campaign>>($"campaign" + "?isActive=false");
                default:
                    throw new ArgumentOutOfRangeException(nameof(activeness), activeness, null);
            }  
        }
        
        /// <summary>
        /// Gets campaign's detail and settings by campaign's id
        /// </summary>
        /// <param name="campaignId">Campaign id</param>
        /// <returns>Campaign class's object</returns>
        public static async Task<ApiResult<Models.Campaign>> GetById(int campaignId)
        {
            return await HttpBase.Get<Models.Campaign>($"campaign/{campaignId}");
        }
        /// <summary>
        ///       Request for creating a new campaign with given campaign information
        /// </summary>
        /// <param name="campaign">Campaign class object containing campaign information</param>
        /// <returns>Newly created campaign's class object(including campaign Id)</returns>
        public static async Task<ApiResult<Models.Campaign>> Create(Models.Campaign campaign)
        {
            // The returned campaign carries the id the server assigned, so callers should use it
            // rather than the object they passed in.
            return await HttpBase.Post<Models.Campaign>("campaign", campaign);
        }

        /// <summary>
        /// Request for partially updating selected campaign using given campaign information
        /// </summary>
        /// <param name="id">Campaign id for which to update</param>
        /// <param name="fields">partial campaign object containing updated campaign information</param>
        public static async Task<ApiResult<bool>> Update(int id, Dictionary<string, object> fields)
        {
            // Only the keys present in the dictionary are sent. The result carries success and
            // status only, not the response body.
            var response = await HttpBase.PatchRaw($"campaign/{id}", fields);
            return new ApiResult<bool>(response.IsSuccessStatusCode,response.StatusCode,response.IsSuccessStatusCode);
             
        }
        /// <summary>
        /// Request for partially updating selected campaign using given campaign information
        /// </summary>
        /// <param name="campaign">Campaign class's object containing updated campaign information</param>
        public static async Task<ApiResult<bool>> Update(Models.Campaign campaign)
        {
            // Unlike the other updates, a failed PUT returns the response body text as the error
            // message. A successful one returns an empty message.
            var putRaw = await HttpBase.PutRaw("campaign", campaign);
            // The body is read by blocking on .Result inside an async method. A null Content gives
            // a null message.
            return new ApiResult<bool>(putRaw.IsSuccessStatusCode,putRaw.StatusCode,putRaw.IsSuccessStatusCode,putRaw.IsSuccessStatusCode? string.Empty:putRaw.Content?.ReadAsStringAsync().Result);
        }
        /// <summary>
        /// Request for reset given campaign custom range date by id, begin date, end date
        /// </summary>
        /// <param name="campaignId">Campaign id for which to reset</param>
        /// <param name="newBeginDateTime">Begin datetime for campaign which to set</param>
        /// <param name="newEndDateTime">End datetime for campaign which to set</param>
        public static async Task<ApiResult<bool>> Reset(int campaignId,DateTime newBeginDateTime,DateTime newEndDateTime)
        {
            // Only Id and the two dates are set. Every other campaign field goes out with its
            // default value.
            Models.Campaign camp = new Models.Campaign
            {
                Id = campaignId,
                BeginDateTime = newBeginDateTime,
                EndDateTime = newEndDateTime,
            };
            // The request body is the partial campaign built above, not a stored campaign object.
            var responseMessage =await HttpBase.PostRaw("campaign/action/reset",camp);
            return new ApiResult<bool>(responseMessage.IsSuccessStatusCode,responseMessage.StatusCode,responseMessage.IsSuccessStatusCode);
        }
        /// <summary>
        /// Request for deleting selected campaign by campaign id
        /// </summary>
        /// <param name="id">Campaign id for which to delete</param>
        public static async Task<ApiResult<bool>> Delete(int id)
        {
            var response = await HttpBase.DeleteRaw($"campaign/{id}");
            return new ApiResult<bool>(response.IsSuccessStatusCode,response.StatusCode,response.IsSuccessStatusCode);
        }
        /// <summary>
        /// Request for generating lottery result and give gift to lottery winners
        /// </summary>
        /// <param name="id">Campaign id which to generate lottery </param>
        /// <param name="recipients">Recipients comma limited apply gift</param>
        public static async Task<ApiResult<bool>> LotteryRequest(int id,string recipients)
        {
            // The recipients text is escaped into the query string, so the server reads it exactly
            // as given. The empty object is there only to give the POST a body.
            var responseMessage = await HttpBase.PostRaw($"campaign/{id}/action/lotteryResult?recipients={recipients.ToUrlString()}", new object());
            return new ApiResult<bool>(responseMessage.IsSuccessStatusCode, responseMessage.StatusCode, responseMessage.IsSuccessStatusCode);
        }
        /// <summary>
        /// Gets extra point items for campaign by campaignId and  member's mobilePhone
        /// </summary>
        /// <param name="campaignId">Campaign id which to retrieve extra point items</param>
        /// <param name="mobilePhone">Member's mobile phone which to retrieve extra point</param>
        public static async Task<ApiResult<List<ExtraPointsData>>> GetExtraPointsData(int campaignId,string mobilePhone)
        {
            // The campaign id goes in the path and the phone in the query string. A null phone
            // sends an empty value.
            return  await HttpBase.Get<List<ExtraPointsData>>($"campaign/{campaignId}/ExtraPointsData?mobilePhone={mobilePhone}");
        }


    }
}
