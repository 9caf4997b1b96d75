/*
 * Reads and writes key-value entries grouped under a container Guid on the datastorage endpoint.
 * Each entry's key is passed through ToUrlString into the path. Every HttpBase call here passes a
 * trailing true, which the sibling proxies omit, and new calls should keep it for consistency.
 */
namespace ApolloServiceProxy
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Models;

    public static class Storage
    {
        /// <summary>
        /// Lists the entries of one container; the Guid is interpolated in its default hyphenated
        /// form.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.Storage>>> GetList(Guid containerKey)
        {
            return await HttpBase.Get<IEnumerable<Models.Storage>>($"datastorage/{containerKey}", true);
        }

        /// <summary>
        /// Returns the raw value as a string; the key is escaped into the path.
        /// </summary>
        public static async Task<ApiResult<string>> Get(Guid containerKey, string key)
        {
            return await HttpBase.Get<string>($"datastorage/{containerKey}/{key.ToUrlString()}", true);
        }

        public static async Task<ApiResult<Models.Storage>> Create(Models.Storage model)
        {
            return await HttpBase.Post("datastorage", model, true);
        }

        /// <summary>
        /// Patches only the given fields of the entry addressed by container and key.
        /// </summary>
        public static async Task<ApiResult<bool>> Update(Guid containerKey, string key, Dictionary<string, dynamic> fields)
        {
            var response = await HttpBase.PatchRaw($"datastorage/{containerKey}/{key.ToUrlString()}", fields, true);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Delete(Guid containerKey, string key)
        {
            var response = await HttpBase.DeleteRaw($"datastorage/{containerKey}/{key.ToUrlString()}",  true);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
