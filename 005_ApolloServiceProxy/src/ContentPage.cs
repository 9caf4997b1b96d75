using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Content page wrappers.
    /// </summary>
    public static class ContentPage
    {
        /// <summary>
        /// Gets content page list on given content type id
        /// </summary>
        /// <param name="contentTypeId">Content type Id which to retrieve content page</param>
        /// <param name="isActive">isActive restriction, if null returns all content pages</param>
        public static async Task<ApiResult<IEnumerable<Models.ContentPage>>> GetList(int? contentTypeId, bool? isActive = null)
        {
            // Null ids or flags interpolate as empty, which drops that filter on the server side.
            return await HttpBase.Get<IEnumerable<Models.ContentPage>>($"contentpage/?contentTypeId={contentTypeId}&isActive={isActive}");
        }  
        /// <summary>
        /// Gets content page list up on given category id
        /// </summary>
        /// <param name="contentCategoryId">Content type category id which to retrieve content page</param>
        /// <param name="isActive">isActive restriction, if null returns all content pages</param>
        public static async Task<ApiResult<IEnumerable<Models.ContentPage>>> GetListByCategory(int? contentCategoryId, bool? isActive = null)
        {
            // Same route as the type filter, but keyed by category id.
            return await HttpBase.Get<IEnumerable<Models.ContentPage>>($"contentpage/?contentCategoryId={contentCategoryId}&isActive={isActive}");
        }   
        /// <summary>
        /// Gets all content page list 
        /// </summary>
        /// <param name="isActive">isActive restriction, if null returns all content pages</param>
        public static async Task<ApiResult<IEnumerable<Models.ContentPage>>> GetList(bool? isActive = null)
        {
            // A null isActive sends an empty value, which asks for pages of every state.
            return await HttpBase.Get<IEnumerable<Models.ContentPage>>($"contentpage/?isActive={isActive}");
        }
        /// <summary>
        /// Gets content page detail with given id
        /// </summary>
        public static async Task<ApiResult<Models.ContentPage>> Get(int id)
        {
            // Fetches a single page by its id.
            return await HttpBase.Get<Models.ContentPage>($"contentpage/{id}");
        } 
        /// <summary>
        ///   Creates new content page with given content page information
        /// </summary>
        /// <param name="contentPage">ContentPage object containing new content page information</param>
        /// <returns>Newly created content page object</returns>
        public static async Task<ApiResult<Models.ContentPage>> Create(Models.ContentPage contentPage)
        {
            // The returned page includes the fields the server fills in.
            return await HttpBase.Post<Models.ContentPage>("contentpage", contentPage);
        } 
        /// <summary>
        /// Updates content page with given content page information
        /// </summary>
        /// <param name="contentPage">ContentPage object containing updated content page information</param>
        public static async Task<ApiResult<bool>> Update(Models.ContentPage contentPage)
        {
            // A full replace. The page's identity is inside the model.
            var putRaw =await HttpBase.PutRaw("contentpage",contentPage);
            return new ApiResult<bool>(putRaw.IsSuccessStatusCode,putRaw.StatusCode,putRaw.IsSuccessStatusCode);
        } 
        /// <summary>
        /// Deletes content page with id
        /// </summary>
        /// <param name="id">Content page id to delete</param>
        public static async Task<ApiResult<bool>> Delete(int id)
        {
            // Success reflects only the HTTP status.
            var response=await HttpBase.DeleteRaw($"contentpage/{id}");
            return new ApiResult<bool>(response.IsSuccessStatusCode,response.StatusCode,response.IsSuccessStatusCode);
        }
        /// <summary>
        /// Updates selected content page with given content page information
        /// </summary>
        /// <param name="id">Content page id to update</param>
        /// <param name="fields">Key-Value(Variable) object containing updated information of content page detail</param>
        public static async Task<ApiResult<bool>> Update(int id, Dictionary<string, object> fields)
        {
            // Only the supplied keys are patched.
            var response =await HttpBase.PatchRaw($"contentpage/{id}",fields);
            return new ApiResult<bool>(response.IsSuccessStatusCode,response.StatusCode,response.IsSuccessStatusCode);
            
        }
    }
}
