using Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Static wrapper over the Tag endpoints; each call goes through HttpBase and returns an
    /// ApiResult rather than throwing on a non-success status.
    /// </summary>
    public static class Tag
    {
        /// <summary>
        /// Planlanmış etiketleri getirir
        /// </summary>
        /// <returns></returns>
        public static async Task<ApiResult<IEnumerable<Models.Tag>>> GetListByTo(string tagTo)
        {
            // tagTo is put into the query string as given, so the caller must supply a value that
            // is already URL-safe.
            return await HttpBase.Get< IEnumerable<Models.Tag>>($"Tag/?tagTo={tagTo}");
        }

        /// <summary>
        /// Etiketleri getirir
        /// </summary>
        /// <returns></returns>
        public static async Task<ApiResult<IEnumerable<Models.Tag>>> GetList()
        {
            return await HttpBase.Get<IEnumerable<Models.Tag>>("Tag");
        }

        /// <summary>
        /// id'ye göre getirir.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static async Task<ApiResult<Models.Tag>> Get(int id)
        {
            return await HttpBase.Get<Models.Tag>($"Tag/{id}");
        }

        /// <summary>
        /// Yeni etiket oluşturur.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static async Task<ApiResult<Models.Tag>> Create(Models.Tag model)
        {
            return await HttpBase.Post<Models.Tag>("Tag", model);
        }

        /// <summary>
        /// Etiket günceller.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Update(Models.Tag model)
        {
            // The Raw variant hands back the HTTP response itself, and only its status is kept, so
            // the result is true exactly when the status is a success code.
            var httpMessage = await HttpBase.PutRaw<Models.Tag>("Tag", model);
            return new ApiResult<bool>(httpMessage.IsSuccessStatusCode, httpMessage.StatusCode, httpMessage.IsSuccessStatusCode);
        }

        /// <summary>
        /// Sadece listede belirtilen değeleri gönderir
        /// </summary>
        /// <param name="id"></param>
        /// <param name="fields">değişecek değerler. örneğin {"Name":"ahmet"}</param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Update(int id, Dictionary<string, object> fields)
        {
            // Only the keys present in fields are sent as a PATCH, so properties that are left out
            // keep their values on the server.
            var httpMessage = await HttpBase.PatchRaw($"Tag/{id}", fields);
            return new ApiResult<bool>(httpMessage.IsSuccessStatusCode, httpMessage.StatusCode, httpMessage.IsSuccessStatusCode);
        }

        /// <summary>
        /// Etiketi siler
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Delete(System.Guid id)
        {
            // Delete takes a Guid while Get and Update take an int id, so callers need the
            // matching key type for each call.
            var httpMessage = await HttpBase.DeleteRaw($"Tag/{id}");
            return new ApiResult<bool>(httpMessage.IsSuccessStatusCode, httpMessage.StatusCode, httpMessage.IsSuccessStatusCode);
        }
    }
}
