using Models;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Transit card endpoints keyed by mobile phone number.
    /// </summary>
    public static class TroyCard
    {
        public static async Task<ApiResult<IEnumerable<TroyCardHistory>>> GetList(string mobilePhone)
        {
            return await HttpBase.Get<IEnumerable<TroyCardHistory>>("troyCard/" + mobilePhone);
        }

        /// <summary>
        /// Gönderilen numaraya Troy İstanbulkart'ı verir.
        /// </summary>
        /// <param name="cardNumber"></param>
        /// <param name="mobilePhone"></param>
        /// <returns></returns>
        public static async Task<ApiResult<string>> GiveCard(string cardNumber, string mobilePhone)
        {
            // The number and card values are concatenated into the path and query without
            // encoding. Characters such as '&' or '+' in them would change the request.
            var response = await HttpBase.PostRaw("troyCard/" + mobilePhone + "?cardNumber=" + cardNumber, new { });
            // The body is a JSON string literal, and trimming the quotes gives the raw text. For
            // example, "\"OK\"" becomes OK. The body is returned even when the status is an error.
            var result = (await response.Content.ReadAsStringAsync()).Trim('\"');
            return new ApiResult<string>(result, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Kart kaybolmuş veya çalınmışsa
        /// </summary>
        /// <param name="cardNumber"></param>
        /// <param name="newCardNumber"></param>
        /// <param name="mobilePhone"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public static async Task<ApiResult<string>> LostOrStolenCard(string cardNumber, string newCardNumber, string mobilePhone, string description)
        {
            // The description is escaped into the query, so free text is sent as it was typed.
            var response = await HttpBase.PutRaw("troyCard/" + mobilePhone + "?cardNumber=" + cardNumber + "&newCardNumber=" + newCardNumber + "&description=" + description.ToUrlString(), new { });
            var result = (await response.Content.ReadAsStringAsync()).Trim('\"');
            return new ApiResult<string>(result, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
