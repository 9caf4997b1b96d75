using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Content type wrappers.
    /// </summary>
    public static class ContentType
    {
        /// <summary>
        /// Gets list of content type containing all.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.ContentType>>> GetList()
        {
            // Returns every content type.
            return await HttpBase.Get<IEnumerable<Models.ContentType>>("contenttype");
        } 
        /// <summary>
        /// Gets content type by id
        /// </summary>
        /// <param name="id">content type id to retrieve</param>
        /// <returns>ContentType Class object </returns>
        public static async Task<ApiResult<Models.ContentType>> Get(int id)
        {
            // Fetches a single type by its id.
            return await HttpBase.Get<Models.ContentType>($"contenttype/{id}");
        }  
        /// <summary>
        /// Creates new content type with given name and isLockable restriction
        /// </summary>
        /// <param name="model">ContentType class object containing new content type information</param>
        /// <returns>ContentType class object containing created detail</returns>
        public static async Task<ApiResult<Models.ContentType>> Create(Models.ContentType model)
        {
            // The created type comes back from the server.
            return await HttpBase.Post<Models.ContentType>("contenttype", model);
        }  
        /// <summary>
        /// Updates content type by given id
        /// </summary>
        /// <param name="name">Content type name which to find and update</param>
        /// <param name="model">ContentType class object containing update information</param>
        public static async Task<ApiResult<bool>> Update(string name,Models.ContentType model)
        {
            // Addressed by name, not id. The name is appended unencoded.
            var responseMessage = await HttpBase.PutRaw("contenttype/" + name, model);
            return new ApiResult<bool>(responseMessage.IsSuccessStatusCode,responseMessage.StatusCode,responseMessage.IsSuccessStatusCode);

        }   
        /// <summary>
        /// Deletes selected content type including it's children published content pages
        /// </summary>
        /// <param name="id">Content type id to delete</param>
        public static async Task<ApiResult<bool>> Delete(int id)
        {
            // According to the summary, this also deletes the type's published pages.
            var responseMessage = await HttpBase.DeleteRaw($"contenttype/{id}");
            return new ApiResult<bool>(responseMessage.IsSuccessStatusCode,responseMessage.StatusCode,responseMessage.IsSuccessStatusCode);

        }
        
    }
}
