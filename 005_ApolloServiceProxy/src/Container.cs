using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Data container calls. Every call here passes true as the extra HttpBase argument, which the
    /// other proxies never do.
    /// </summary>
    public static class Container
    {
        #region GET

        /// <summary>
        /// Retrieves all known Data Containers
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.Container>>> GetList()
        {
            // The trailing true is passed on every container request here.
            return await HttpBase.Get<IEnumerable<Models.Container>>("datacontainer", true);
        }
        /// <summary>
        /// Retrieves specific Data Container with given name
        /// </summary>
        /// <param name="name">Data container's name</param>
        public static async Task<ApiResult<IEnumerable<Models.Container>>> GetListByName(string name)
        {
            // The name is appended unencoded. The server answers with a list even when looking up
            // by name.
            return await HttpBase.Get<IEnumerable<Models.Container>>("datacontainer?name=" + name, true);
        } 
        /// <summary>
        /// Retrieves specific Data Container with given guid
        /// </summary>
        /// <param name="key">Data container unique key</param>
        public static async Task<ApiResult<Models.Container>> Get(Guid key)
        {
            // The Guid formats in its default hyphenated form in the path.
            return await HttpBase.Get<Models.Container>($"datacontainer/{key}", true);

        }

        #endregion

        #region POST

        /// <summary>
        /// Creates a new Data container
        /// </summary>
        /// <param name="model">Container class object     that is unique and configured with given detail</param>
        public static async Task<ApiResult<Models.Container>> Create(Models.Container model)
        {
            // The returned container is the server's stored version.
            return await HttpBase.Post<Models.Container>("datacontainer", model, true);
        }

        #endregion

        #region PATCH

        /// <summary>
        /// Updates already existing Data Container using yet another Container.
        /// The non-null fields of the update will replace respective fields in the Container to be updated.
        /// </summary>
        /// <param name="key">Data Container unique <em>Key</em></param>
        /// <param name="fields">A dictionary to update container data</param>
        public static async Task<ApiResult<bool>> Update(Guid key, Dictionary<string, object> fields)
        {
            // Only the keys in the dictionary are sent.
            var patchRaw = await HttpBase.PatchRaw($"datacontainer/{key}", fields, true);
            return new ApiResult<bool>(patchRaw.IsSuccessStatusCode,patchRaw.StatusCode,patchRaw.IsSuccessStatusCode);
        }

        #endregion

        #region DELETE

        /// <summary>
        /// Removes an already existing Data Container and all data associated with it. 
        /// <Strong>CAUTION!!!</Strong> This action cannot be undone. 
        /// </summary>
        /// <param name="key">Data container unique key to remove</param>
        public static async Task<ApiResult<bool>> Delete(Guid key)
        {
            // Deletion removes all of the container's data. The result reports only the HTTP
            // status.
            var response = await HttpBase.DeleteRaw($"datacontainer/{key}", true);
            return new ApiResult<bool>(response.IsSuccessStatusCode,response.StatusCode,response.IsSuccessStatusCode);
        }

        #endregion
    }
}
