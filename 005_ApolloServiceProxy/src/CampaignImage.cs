using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Models;
using Newtonsoft.Json;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Wrappers over the CampaignImage endpoints.
    /// </summary>
    public static class CampaignImage
    {
        /// <summary>
        /// Gets list of campaign images for given campaign id
        /// </summary>
        /// <param name="campaignId">If null input retrieve all campaigns ids included</param>
        public static async Task<ApiResult<IEnumerable<Models.CampaignImage>>> GetList(int? campaignId)
        {
            // A null campaignId interpolates as empty, giving "CampaignImage/list/". The summary
            // describes this as returning images for all campaigns.
            return await HttpBase.Get<IEnumerable<Models.CampaignImage>>($"CampaignImage/list/{campaignId}");
        }   
        /// <summary>
        /// Gets List of campaign images by given campaignImageId
        /// </summary>
        /// <param name="id">For selected campaignImage id</param>
        /// <returns>GetList of campaign images that have been selected</returns>
        public static async Task<ApiResult<Models.CampaignImage>> Get(int id)
        {
            // Returns a single image record for this image id, not a list.
            return await HttpBase.Get<Models.CampaignImage>($"CampaignImage/{id}");
        }
        /// <summary>
        /// Creates new campaign image with given detail
        /// </summary>
        /// <param name="model">CampaignImage of class object containing new campaign image detail</param>
        public static async Task<ApiResult<Models.CampaignImage>> Create(Models.CampaignImage model)
        {
            // The created image comes back from the server, including fields the server fills in.
            return await HttpBase.Post<Models.CampaignImage>($"CampaignImage", model);
        }
        /// <summary>
        /// Updates campaign images detail on with given detail
        /// </summary>
        /// <param name="model">CampaignImage class object containing campaign image detail to update</param>
        public static async Task<ApiResult<bool>> Update(Models.CampaignImage model)
        {
            // A full replace of the image record. Its identity travels inside the model, not in
            // the URL.
            var response = await HttpBase.PutRaw($"CampaignImage", model);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);  
        }
        /// <summary>
        /// Deletes campaign image on selected campaign image id 
        /// </summary>
        /// <param name="id">Campaign image id to make remove</param>
        public static async Task<ApiResult<bool>> Delete(int id)
        {
            // Success reflects only the HTTP status of the delete.
            var response = await HttpBase.DeleteRaw($"CampaignImage/{id}");
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
        /// <summary>
        /// Request for patching campaign image with given informaation
        /// </summary>
        /// <param name="id">Campaign image id which to update</param>
        /// <param name="fields">Key-Value sets object containing updated campaign image detail</param>
        public static async Task<ApiResult<bool>> Update(int id, Dictionary<string, object> fields)
        {
            // Partial update: only the supplied keys are sent. This overload differs from the full
            // update by taking the id in the path.
            var response = await HttpBase.PatchRaw($"CampaignImage/{id}",fields);
            return new ApiResult<bool>(response.IsSuccessStatusCode,response.StatusCode,response.IsSuccessStatusCode);
            
        }
    }
}
