using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Wraps the fieldSetting endpoints for extra sign-up form fields.
    /// </summary>
    public static class FieldSetting
    {
        /// <summary>
        /// Katılımcının üye olma formu olduğunda ekstra olarak doldurabileceği alanları kaydeder.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
      
        public static async Task<ApiResult<Models.FieldSetting>> Create(Models.FieldSetting model)
        {
            return await HttpBase.Post($"fieldSetting", model);
        }

        /// <summary>
        /// Kendi mall'ına ait bütün katılımın üye olma formu olduğunda ekstra olarak doldurabileceği alanları listeler.
        /// </summary>
        /// <returns></returns>
        
        public static async Task<ApiResult<IEnumerable<Models.FieldSetting>>> GetList()
        {
            // Returns only the caller's own mall's settings; the scoping is done by the server.
            return await HttpBase.Get<IEnumerable<Models.FieldSetting>>($"fieldSetting");
        }

        /// <summary>
        /// Katılımcının üye olma formu olduğunda ekstra olarak doldurabileceği alanları tamamen günceller.
        /// </summary>
        /// <param name="fieldSetting"></param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Update(Models.FieldSetting fieldSetting)
        {
            // Full PUT with the key carried in the model.
            var response = await HttpBase.PutRaw("fieldSetting", fieldSetting);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Katılımcının üye olma formu olduğunda ekstra olarak doldurabileceği alanları kısmi günceller.
        /// </summary>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Update(string mallCode, Dictionary<string, object> fields)
        {
            // Partial update is keyed by mall code, while Delete is keyed by a name; both are
            // appended unescaped to the path.
            var response = await HttpBase.PatchRaw("fieldSetting/" + mallCode, fields);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Katılımcının üye olma formu olduğunda ekstra olarak doldurabileceği alanları siler.
        /// </summary>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Delete(string name)
        {
            // A name containing '/' or '?' would change the route.
            var response = await HttpBase.DeleteRaw("fieldSetting/" + name);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
