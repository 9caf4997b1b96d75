using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Catchment area CRUD wrappers.
    /// </summary>
    public static class CatchmentArea
    {
        /// <summary>
        /// Gets catchment area by given id
        /// </summary>
        /// <param name="id">catchmentArea's id</param>
        public static async Task<ApiResult<Models.CatchmentArea>> Get(int id)
        {
            // Fetches a single area by its id.
            return await HttpBase.Get<Models.CatchmentArea>($"CatchmentArea/{id}");
        }
        /// <summary>
        /// Returns all catchment areas without any filter.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.CatchmentArea>>> GetList()
        {
            return await HttpBase.Get<IEnumerable<Models.CatchmentArea>>($"CatchmentArea");
        }
        /// <summary>
        /// Creates new catchment area with given list of catchment area
        /// </summary>
        /// <param name="items">List of CatchmentArea items to insert</param>
        public static async Task<ApiResult<bool>> Create(IEnumerable<Models.CatchmentArea> items)
        {
            // Several areas are posted as one JSON array, so the server receives them in a single
            // request.
            var responseMessage = await HttpBase.PostRaw("CatchmentArea",items);
            return new ApiResult<bool>(responseMessage.IsSuccessStatusCode,responseMessage.StatusCode,responseMessage.IsSuccessStatusCode);
        }
        /// <summary>
        /// Updates selected catchment are with new catchment area information 
        /// </summary>
        /// <param name="item">CatchmentArea class object containing the set of new catchment are to update </param>
        public static async Task<ApiResult<bool>> Update(Models.CatchmentArea item)
        {
            // The area's identity travels inside the item, not in the URL.
            var responseMessage = await HttpBase.PutRaw("CatchmentArea",item);
            return new ApiResult<bool>(responseMessage.IsSuccessStatusCode,responseMessage.StatusCode,responseMessage.IsSuccessStatusCode);
        }
        
        /// <summary>
        /// Deletes selected catchment are by given id
        /// </summary>
        /// <param name="id">Catchment area id to delete</param>
        public static async Task<ApiResult<bool>> Delete(int id)
        {
            // Success reflects only the HTTP status of the delete.
            var responseMessage = await HttpBase.DeleteRaw($"CatchmentArea/{id}");
            return new ApiResult<bool>(responseMessage.IsSuccessStatusCode,responseMessage.StatusCode,responseMessage.IsSuccessStatusCode);
        }
    }
}
