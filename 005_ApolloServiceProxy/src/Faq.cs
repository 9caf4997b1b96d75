using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Wraps the Faq endpoints.
    /// </summary>
    public static class Faq
    {
        /// <summary>
        /// Sistemde bulunan Faq verilerini listeler.
        /// </summary>
        /// <returns>Faq dinizisini döndürür.</returns>
        public static async Task<ApiResult<IEnumerable<Models.Faq>>> Get(string application, string page)
        {
            // Application and page are concatenated without escaping, so a page containing '&' or
            // '#' changes the query.
            return await HttpBase.Get<IEnumerable<Models.Faq>>("Faq/" + application + "?page=" + page);
        }

        /// <summary>
        /// Verilen ID'ye sahip Faq verisini listeler.
        /// </summary>
        /// <returns>Faq sınıfını döndürür.</returns>
        public static async Task<ApiResult<Models.Faq>> Get(int id)
        {
            return await HttpBase.Get<Models.Faq>($"Faq/{id}");
        }

        /// <summary>
        /// Yeni bir Faq verisi oluşturur.
        /// </summary>
        /// <returns></returns>
        public static async Task<ApiResult<Models.Faq>> Create(Models.Faq model)
        {
            // Returns the record as created by the server.
            return await HttpBase.Post($"Faq", model);
        }

        /// <summary>
        /// Var olan bir Faq verisini günceller.
        /// </summary>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Update(Models.Faq model)
        {
            // Full PUT; the id must be inside the model.
            var response = await HttpBase.PutRaw($"Faq", model);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Var olan bir Faq verisini siler.
        /// </summary>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Delete(int id)
        {
            // Deletes by id in the path; the result reflects only the status code.
            var response = await HttpBase.DeleteRaw($"Faq/{id}");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

    }
}
