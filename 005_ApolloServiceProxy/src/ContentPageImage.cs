using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Content page image wrappers.
    /// </summary>
    public static class ContentPageImage
    {
        /// <summary>
        /// Gets list of ContentPageImage by given contentPageId
        /// </summary>
        /// <param name="contentPageId">ContentPage id which to retrieve Content Page images</param>
        public static async Task<ApiResult<IEnumerable<Models.ContentPageImage>>> GetList(int? contentPageId)
        {
            // Concatenating a null id gives an empty value.
            return await HttpBase.Get<IEnumerable<Models.ContentPageImage>>($"contentpageimage/?contentPageId="+contentPageId);
        }   
        /// <summary>
        /// Gets ContentPageImage for given id
        /// </summary>
        /// <param name="id">ContentPageImage id which to retrieve</param>
        public static async Task<ApiResult<Models.ContentPageImage>> Get(int id)
        {
            // Fetches a single image by its id.
            return await HttpBase.Get<Models.ContentPageImage>($"contentpageimage/{id}");
        }  
        /// <summary>
        /// Creates new content page image with given content page image information
        /// </summary>
        /// <param name="model">ContentPageImage object containing new content page image information</param>
        /// <returns>Newly created content page image object</returns>
        public static async Task<ApiResult<Models.ContentPageImage>> Create(Models.ContentPageImage model)
        {
            // The created record comes back from the server.
            return await HttpBase.Post<Models.ContentPageImage>("contentpageimage", model);
        }   
        /// <summary>
        /// Updates content page image with given content page image information
        /// </summary>
        /// <param name="model">ContentPageImage object containing updated content page image information</param>
        public static async Task<ApiResult<bool>> Update(Models.ContentPageImage model)
        {
            // A full replace. Identity travels inside the model.
            var putRaw =await HttpBase.PutRaw("contentpageimage",model);
            return new ApiResult<bool>(putRaw.IsSuccessStatusCode,putRaw.StatusCode,putRaw.IsSuccessStatusCode);
        }   
        /// <summary>
        /// Deletes selected content page image by given id
        /// </summary>
        /// <param name="id">Content page image id to delete</param>
        public static async Task<ApiResult<bool>> Delete(int id)
        {
            // Success reflects only the HTTP status.
            var responseMessage =await HttpBase.DeleteRaw($"contentpageimage/{id}");
            return new ApiResult<bool>(responseMessage.IsSuccessStatusCode,responseMessage.StatusCode,responseMessage.IsSuccessStatusCode);
        }
        /// <summary>
        /// Updates content page image with given content page image information
        /// </summary>
        /// <param name="id">Content page image id to be update </param>
        /// <param name="fields">Key-Value set of (names of collection and its values ) to patch content page image collection</param>
        public static async Task<ApiResult<bool>> Update(int id, Dictionary<string, object> fields)
        {
            // Only the given keys are sent.
            var responseMessage =await HttpBase.PatchRaw($"contentpageimage/{id}",fields);
            return new ApiResult<bool>(responseMessage.IsSuccessStatusCode,responseMessage.StatusCode,responseMessage.IsSuccessStatusCode);
        }
    }
}
