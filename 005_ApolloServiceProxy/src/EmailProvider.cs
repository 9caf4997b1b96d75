using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// GetList and GetListForMall call the same route and differ only in the boolean passed to
    /// HttpBase.Get, so that flag is what separates the all-tenant list from the mall-only list.
    /// </summary>
    public class EmailProvider
    {
        /// <summary>
        /// Email servis sağlayıcılarının listesini getirir. Eğer mall access tipi 'MALL_ADMIN' ise bütün 
        /// tenantlardaki servis sağlayıcılarını da getirir, aksi takdirde sadece kendi tenantındaki listeyi getirir.
        /// Bunun sorumluluğu API'ya aittir.
        /// </summary>
        /// <returns></returns>
        public static async Task<ApiResult<IEnumerable<Models.EmailProvider>>> GetList()
        {
            return await HttpBase.Get<IEnumerable<Models.EmailProvider>>($"EmailProvider", true);
        }
        /// <summary>
        /// Sadece mall'a ait servis sağlayıcılarının listesini getirir.
        /// </summary>
        /// <returns></returns>
        public static async Task<ApiResult<IEnumerable<Models.EmailProvider>>> GetListForMall()
        {
            return await HttpBase.Get<IEnumerable<Models.EmailProvider>>($"EmailProvider", false);
        }
        /// <summary>
        /// Yeni bir email servis sağlayıcı oluşturur.
        /// </summary>
        /// <param name="emailProvider">Eklenecek olan email servis sağlayıcı.</param>
        /// <returns></returns>
        public static async Task<ApiResult<Models.EmailProvider>> Create(Models.EmailProvider emailProvider)
        {
            return await HttpBase.Post("EmailProvider", emailProvider);
        }
        /// <summary>
        /// Mevcut olan bir email servis sağlayıcıyı kısmi günceller.
        /// </summary>
        /// <param name="id">Sistem tarafından email servis sağlayıcıya verilen bir ID.</param>
        /// <param name="fields">Bu ID'ye sahip email servis sağlayıcı dizininde güncellenecek alanların adları ve bunlar için aklaşığımız değerlerin listesi.</param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Update(int id, Dictionary<string, object> fields)
        {
            // The dictionary is sent as a PATCH body, so only the listed field names are changed;
            // the id travels in the path, not in the body.
            var response = await HttpBase.PatchRaw("EmailProvider/" + id, fields);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
        /// <summary>
        /// Mevcut olan bir email servis sağlayıcıyı tam güncller.
        /// </summary>
        /// <param name="emailProvider">Güncellenecek olan email servis sağlayıcı.</param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Update(Models.EmailProvider emailProvider)
        {
            // A full PUT with no id in the path, so the id must be carried inside the model.
            var response = await HttpBase.PutRaw("EmailProvider", emailProvider);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
        /// <summary>
        /// Mevcut olan bir email servis sağlayıcıyı siler.
        /// </summary>
        /// <param name="id">Sistem tarafından email servis sağlayıcıya verilen bir ID.</param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Delete(int id)
        {
            // Success is judged only by the status code; a delete of a missing id reports whatever
            // status the server returns.
            var response = await HttpBase.DeleteRaw("EmailProvider/" + id);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
        /// <summary>
        /// Mevcut olan email servis sağlayıcının test maili göndermek için endpointine istek atar.
        /// </summary>
        /// <param name="emailProviderId">Sistem tarafından email servis sağlayıcıya verilen bir ID.</param>
        /// <param name="to">Gönderilecek olan mailin to alanına yazılacak olan değerlerin statik stringi.</param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Test(int emailProviderId, string to)
        {
            // An empty object is posted because the request needs a body; the recipients are
            // escaped into the query string.
            var response = await HttpBase.PostRaw($"EmailProvider/{emailProviderId}?testRecipients={to.ToUrlString()}", new { });

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
