using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Wraps the gift endpoints.
    /// </summary>
    public static class Gift
    {
        /// <summary>
        /// QuotaGiftId'ye göre Gift listesini getirir
        /// </summary>
        /// <param name="quotaGiftId">Kontenjan Ödülünun Id'si.</param>
        /// <returns></returns>
        public static async Task<ApiResult<IEnumerable<Models.Gift>>> GetListByQuotaGiftId(int quotaGiftId)
        {
            return await HttpBase.Get<IEnumerable<Models.Gift>>($"gift/?quotaGiftId={quotaGiftId}");
        }

        /// <summary>
        /// Kampanyanın Id'sine göre statüsünden bağımsız Gift listesini getirir.
        /// </summary>
        /// <param name="campaignId">Kampanyanın Id'si.</param>
        /// <returns></returns>
        public static async Task<ApiResult<IEnumerable<Models.Gift>>> GetListByCampaignId(int campaignId)
        {
            // A fresh Guid is added on every call so each URL is unique, which keeps any cache
            // from serving an earlier list.
            return await HttpBase.Get<IEnumerable<Models.Gift>>($"gift/?campaignId={campaignId}&sign=" + Guid.NewGuid());
        }


        /// <summary>
        /// Kampanyanın Id'sine, Quota Gift'ın Id'sine ve Aktiflik Filtrelemesine göre Gift  listesine getirir.
        /// </summary>
        /// <param name="campaignId">Kampanyanın Id'si.</param>
        /// <param name="activeness">Aktif olanların listelenip listelenmeyeceğini kontrol eder.</param>
        /// <returns></returns>
        public static async Task<ApiResult<IEnumerable<Models.Gift>>> GetListWithStock(int campaignId, ActivenessFilter activeness = ActivenessFilter.All)
        {
            // All three filters share this base; only the isActive value differs.
            var baseAddress = $"gift/?campaignId={campaignId}";

            switch (activeness)
            {
                case ActivenessFilter.All:
                    // An empty isActive value asks for gifts of every status.
                    return await HttpBase.Get<IEnumerable<Models.Gift>>(baseAddress + "&isActive=");

                case ActivenessFilter.OnlyActives:
                    return await HttpBase.Get<IEnumerable<Models.Gift>>(baseAddress + "&isActive=true");

                case ActivenessFilter.OnlyPassives:
                    return await HttpBase.Get<IEnumerable<Models.Gift>>(baseAddress + "&isActive=false");

                default:
                    // An undefined enum value cast into ActivenessFilter throws here instead of
                    // sending a request.
                    throw new ArgumentOutOfRangeException(nameof(activeness), activeness, null);
            }
        }

        /// <summary>
        /// Gift Id'sine göre Gift dönderir.
        /// </summary>
        /// <param name="giftId">Ödülün ID'si.</param>
        /// <returns></returns>
        public static async Task<ApiResult<Models.Gift>> Get(int giftId)
        {
            return await HttpBase.Get<Models.Gift>($"gift/{giftId}");
        }

        /// <summary>
        /// Ödülün ilk oluşturulma metodudur.
        /// </summary>
        /// <param name="gifts">Ödülleri Entityleri dizinde göndererek ödülleri oluşturmak için kullanılır.</param>
        /// <returns></returns>
        public static async Task<ApiResult<IEnumerable<Models.Gift>>> Create(IEnumerable<Models.Gift> gifts)
        {
            // Gifts are created in bulk and the server's created list is returned.
            return await HttpBase.Post("gift", gifts);
        }
        /// <summary>
        /// Ödülü güncellemek için kullanılan metottur.
        /// </summary>
        /// <param name="gift">ödüllerin entityleri.</param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Update(Models.Gift gift)
        {
            var response = await HttpBase.PutRaw("gift", gift);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Ödülün aktivasyonunu falan değiştirmek için kullanılan kısmi güncelleme metodudur.
        /// </summary>
        /// <param name="id">Id'ye göre ödülü bulup günceller.</param>
        /// <param name="fields">güncelleme yaparken hangi alana hangi değerin atanacağını belirten dictionary dizisi.</param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Update(int id, Dictionary<string, object> fields)
        {
            // Partial update, for example {"IsActive": false} to switch a gift off; only the named
            // fields are sent.
            var response = await HttpBase.PatchRaw($"gift/{id}", fields);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Ödülü Id'sine göre silmek için kullanılır.
        /// </summary>
        /// <param name="id">Silmek istediğimiz ödülün Id'si.</param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Delete(int id)
        {
            var response = await HttpBase.DeleteRaw($"gift/{id}");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
        
        /// <summary>
        /// Kampanyanın ödüllerinin fotoğrafları belirtilen ftp sunucusuna indirilir 
        /// </summary>
        /// <param name="campaignId">Kampanyanın Id'si.</param>
        /// <param name="to">Hedef ftp sunucu Endpoint ve Configleri.</param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> DownloadImages(int campaignId, string to)
        {
            // Only the destination is escaped with ToUrlString; a null destination becomes an
            // empty value.
            var response = await HttpBase.GetRaw($"gift/{campaignId}/action/downloadimages?to={to.ToUrlString()}");
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
