/*
 * Calls the troy terminal endpoints: bulk create, single and full delete, listing, a per-terminal
 * report and an excel report request. The write calls return the success flag as their result.
 * They read the response body as error text only when the status is not a success, so on success
 * ResponseErrorMessage stays null. The reads decode the body through HttpBase.Get, and GetExcel
 * reports only whether its request succeeded.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ApolloServiceProxy
{
    public static class TroyTerminal
    {
        /// <summary>
        /// Birden fazla troy terminal kaydeder.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Create(IEnumerable<Models.TroyTerminal> values)
        {
            // All terminals are sent in one request and get one status back.
            var response = await HttpBase.PostRaw<IEnumerable<Models.TroyTerminal>>("TroyTerminal", values);
            string responseErrorMessage = null;
            if (!response.IsSuccessStatusCode)
            {
                // The raw body becomes the error message as-is, with no parsing.
                responseErrorMessage = await response.Content.ReadAsStringAsync();
            }

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode, responseErrorMessage);
        }

        /// <summary>
        /// Troy terminal siler
        /// </summary>
        /// <param name="id"></param>
        public static async Task<ApiResult<bool>> Delete(uint id)
        {
            var response = await HttpBase.DeleteRaw($"TroyTerminal/{id}");
            string responseErrorMessage = null;
            if (!response.IsSuccessStatusCode)
            {
                responseErrorMessage = await response.Content.ReadAsStringAsync();
            }

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode, responseErrorMessage);

        }

        /// <summary>
        /// Bütün troy terminalleri siler.
        /// </summary>
        public static async Task<ApiResult<bool>> DeleteAll()
        {
            // Targets the collection path with no id, unlike Delete, which appends the terminal
            // id.
            var response = await HttpBase.DeleteRaw($"TroyTerminal");
            string responseErrorMessage = null;
            if (!response.IsSuccessStatusCode)
            {
                responseErrorMessage = await response.Content.ReadAsStringAsync();
            }

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode, responseErrorMessage);

        }

        /// <summary>
        /// Troy terminalleri listeleyerek döner.
        /// </summary>
        /// <returns>IEnumerable <see cref="Models.TroyTerminal" /> listesi</returns>
        public static async Task<ApiResult<List<Models.TroyTerminal>>> GetList()
        {
            return await HttpBase.Get<List<Models.TroyTerminal>>($"TroyTerminal");
        }

        /// <summary>
        /// İlgili terminalin işlem kümülasyonu
        /// </summary>
        /// <returns></returns>
        public static async Task<ApiResult<List<Models.TroyTerminalCommonReport>>> GetCommonReport(string terminalNumber, string cardNumber, DateTime startDate, DateTime endDate, int type = 1)
        {
            // Both dates are converted with ToUrlString before they go into the query. If type is
            // not given, 1 is sent.
            return await HttpBase.Get<List<Models.TroyTerminalCommonReport>>($"TroyTerminal/commonReport/?terminalNumber={terminalNumber}&cardNumber={cardNumber}&startDate={startDate.ToUrlString()}&endDate={endDate.ToUrlString()}&type={type}");
        }

        public async static Task<ApiResult<bool>> GetExcel(string recipients)
        {
            // The recipients text is escaped for the query. The response body is never read, so no
            // error text is carried back.
            var httpMessage = await HttpBase.GetRaw("report/troyterminalexcellist/?recipients=" + recipients.ToUrlString());
            return new ApiResult<bool>(httpMessage.IsSuccessStatusCode, httpMessage.StatusCode, httpMessage.IsSuccessStatusCode);
        }
    }
}
