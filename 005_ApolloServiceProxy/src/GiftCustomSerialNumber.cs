using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Wraps custom serial number endpoints, keyed by gift id.
    /// </summary>
    public static class GiftCustomSerialNumber
    {
        /// <summary>
        /// Verilmiş olan ödül Id'sine ait özel seri numaraları listesi dönderilir.
        /// </summary>
        /// <param name="giftId">Giftlerin idsi.</param>
        /// <param name="isUsed">Kullanılıp kullanılmadıklarına göre filtreleme yapılıyor.</param>
        /// <returns>İçinde GiftCustomSerialNumberView sınıfı bulunan bir IEnumerable döndürür.</returns>
        public static async Task<ApiResult<IEnumerable<Models.GiftCustomSerialNumberView>>> GetList(int giftId, bool? isUsed = null)
        {
            // A null isUsed renders as an empty value, so no used/unused filter is applied by the
            // client.
            return await HttpBase.Get<IEnumerable<Models.GiftCustomSerialNumberView>>($"giftcustomserialnumber/{giftId}?isUsed={isUsed}");
        }

        /// <summary>
        /// Ödüle ait, ilgili kampanyanın aktif olup olmadığı da göz önünde bulundurularak 
        /// Kullanılmış ve Kullanılmamış Özel Seri Numaraların ödül bazlı toplam sayısını verir.
        /// </summary>
        /// <returns></returns>
        public static async Task<ApiResult<GiftCustomSerialNumberCount>> GetCounts(int giftId)
        {
            // Counts take the campaign's active state into account on the server.
            return await HttpBase.Get<GiftCustomSerialNumberCount>($"giftcustomserialnumber/{giftId}/counts");
        }

        /// <summary>
        /// Ödüle yeni özel seri numaraları ekleme yapılır.
        /// </summary>
        /// <param name="id">Seri numaralara ait olduğu ödülün Idsi.</param>
        /// <param name="customSerialNumberList">Özel seri numaraları listesi.</param>
        /// <returns></returns>
        public static async Task<ApiResult<List<string>>> Create(int id, List<string> customSerialNumberList)
        {
            // The server returns a string list in reply to the posted numbers.
            return await HttpBase.Post($"giftcustomserialnumber/{id}", customSerialNumberList);
        }

        /// <summary>
        /// Henüz kullanılmamış özel seri numaraları silinir.
        /// </summary>
        /// <param name="giftId">Seri numaralara ait olduğu ödülün Idsi.</param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> DeleteUnUsedCustomSerialNumber(int? giftId)
        {
            // A null giftId leaves an empty path segment, producing
            // "giftcustomserialnumber//customSerialNumberList".
            var response = await HttpBase.DeleteRaw($"giftcustomserialnumber/{giftId}/customSerialNumberList");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Update(Models.GiftCustomSerialNumber giftCustomSerialNumber)
        {
            // Full PUT with the serial number's key inside the model.
            var response = await HttpBase.PutRaw("giftcustomserialnumber", giftCustomSerialNumber);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Custom serial numbers bilgilendirme maili atılır
        /// </summary>
        /// <param name="giftId">Ödülün Id'si</param>
        /// <param name="recipients">Mailin gideceği kişileri belirten alan.</param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> SendMail(int giftId, string recipients)
        {
            // Recipients are escaped into the query, and an empty object is posted as the body.
            var response = await HttpBase.PostRaw($"giftcustomserialnumber/{giftId}/sendMail?recipients={recipients.ToUrlString()}", new { });

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
