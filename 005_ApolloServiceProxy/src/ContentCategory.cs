using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Content category wrappers.
    /// </summary>
    public static class ContentCategory
    {
        /// <summary>
        /// Gets content categories with given content type id
        /// </summary>
        /// <param name="contentTypeId">Content type id which to retrieve</param>
        /// <returns>GetList of content categories</returns>
        public static async Task<ApiResult<IEnumerable<Models.ContentCategory>>> GetList(int contentTypeId)
        {
            // Filters categories by their content type id.
            return await HttpBase.Get<IEnumerable<Models.ContentCategory>>($"contentcategory/?contentTypeId={contentTypeId}");
        } 
        /// <summary>
        /// Gets all content categories
        /// </summary>
        /// <returns>GetList of content categories</returns>
        public static async Task<ApiResult<IEnumerable<Models.ContentCategory>>> GetList()
        {
            // Returns every category, unfiltered.
            return await HttpBase.Get<IEnumerable<Models.ContentCategory>>("contentcategory");
        }  
        /// <summary>
        /// Gets content category with given id
        /// </summary>
        public static async Task<ApiResult<Models.ContentCategory>> Get(int id)
        {
            // Fetches a single category by its id.
            return await HttpBase.Get<Models.ContentCategory>($"contentcategory/{id}");
        }  
        /// <summary>
        ///      Create content category with given model
        /// </summary>
        /// <param name="model">ContentCategory class object that is unique named and confirugred</param>
        public static async Task<ApiResult<Models.ContentCategory>> Create(Models.ContentCategory model)
        {
            // The name must be unique according to the summary. The created record comes back from
            // the server.
            return await HttpBase.Post<Models.ContentCategory>("contentcategory", model);
        }  
        /// <summary>
        /// Updates already existing content category using yet another ContentCategory values.
        /// </summary>
        /// <param name="name">Name of ContentCategory that is unique to update</param>
        /// <param name="model">ContentCategory class object for newly update</param>
        public static async Task<ApiResult<bool>> Update(string name,Models.ContentCategory model)
        {
            // The category is addressed by name, not id. The name is appended unencoded, so
            // special characters reach the path as-is.
            var putRaw =await HttpBase.PutRaw("contentcategory/"+name,model);
            return new ApiResult<bool>(putRaw.IsSuccessStatusCode,putRaw.StatusCode,putRaw.IsSuccessStatusCode);
        }
        /// <summary>
        /// Deletes selected content category and all published content categories
        /// </summary>
        /// <param name="id">Content category unique id to remove</param>
        public static async Task<ApiResult<bool>> Delete(int id)
        {
            // According to the summary, the delete also removes the category's published content.
            var response=await HttpBase.DeleteRaw($"contentcategory/{id}");
            return new ApiResult<bool>(response.IsSuccessStatusCode,response.StatusCode,response.IsSuccessStatusCode);
        }
        

    }
}
