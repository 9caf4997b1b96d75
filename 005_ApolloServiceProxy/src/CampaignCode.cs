using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Thin wrappers over the campaign code endpoints; they shape URLs and do no validation.
    /// </summary>
    public static class CampaignCode
    {
        /// <summary>
        /// Gets list of campaign code or using-not-used campaign codes detail depends on for given campaign id
        /// </summary>
        /// <param name="campaignId">Campaign id which to retrieve code list</param>
        /// <param name="isUsed">Boolean value for restricting code list(to retrieve active or revoked coupons)</param>
        /// <returns>List of CampaignCodeView</returns>
        public static async Task<ApiResult<IEnumerable<CampaignCodeView>>> GetList(int campaignId, bool? isUsed = null)
        {
            // A null isUsed interpolates as empty, which asks for every code. True and false are
            // sent as "True" and "False".
            return await HttpBase.Get<IEnumerable<CampaignCodeView>>($"campaigncode/{campaignId}?isUsed={isUsed}");
        }
        /// <summary>
        /// Gets code list detail for given campaignid and restricted mobile phone
        /// </summary>
        /// <param name="campaignId">Campaign id which to retrieve</param>
        /// <param name="mobilePhone">Mobile phone restriction</param>
        /// <param name="isUsed">Boolean value for restricting code list(to retrieve active or revoked coupons)</param>
        public static async Task<ApiResult<IEnumerable<CampaignCodeView>>> GetList(int campaignId,string mobilePhone, bool? isUsed = null)
        {
            // The mobile phone is inserted unencoded. A null phone or null isUsed each become an
            // empty query value.
            return await HttpBase.Get<IEnumerable<CampaignCodeView>>($"campaigncode/{campaignId}?mobilePhone={mobilePhone}&isUsed={isUsed}");
        } 
        /// <summary>
        /// Creates given code list for campaign id 
        /// </summary>
        /// <param name="id">Campaign id which codes to be added to </param>
        /// <param name="codeList">List of code strings which to upload</param>
        public static async Task<ApiResult<List<string>>> Create(int id, List<string> codeList)
        {
            // The whole list goes as one JSON array in the request body, and the server's list of
            // strings is returned as the result.
            return await HttpBase.Post<List<string>>($"campaigncode/{id}",codeList);
        }
        /// <summary>
        /// Generates and inserts given number of code to campaign 
        /// </summary>
        /// <param name="id">Campaign id which for generate new codes</param>
        /// <param name="recipients">All recipients who, on behalf of, by increasing code counts to campaign </param>
        /// <param name="numberOfCreation">Number of code to generate</param>
        public static async Task<ApiResult<bool>> Generate(int id,string recipients,int numberOfCreation)
        {
            // Both the count and the recipients travel in the query string; the empty object is
            // sent only so the POST has a body. The path uses "campaignCode" with this casing.
            return await HttpBase.Post<bool>($"campaignCode/generate/{id}?recipients={recipients.ToUrlString()}&numberOfCreation={numberOfCreation}",
                new object());
        }
    }
}
