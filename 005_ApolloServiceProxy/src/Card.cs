using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Card operations keyed by member phone and card number.
    /// </summary>
    public static class Card
    {
        /// <summary>
        /// Gets card history for member
        /// </summary>
        /// <param name="mobilePhone">Member mobile phone to retrieve card history</param>
        /// <returns>List of card histories</returns>
        public static async Task<ApiResult<IEnumerable<CardHistory>>> GetList(string mobilePhone)
        {
            // The phone is appended straight to the path, with no encoding.
            return await HttpBase.Get<IEnumerable<CardHistory>>("card/" + mobilePhone);
        }
        /// <summary>
        /// Request for give card to member
        /// </summary>
        /// <param name="cardNumber">Member's card number</param>
        /// <param name="mobilePhone">Member's mobile phone to give card</param>
        public static async Task<ApiResult<bool>> GiveCard(string cardNumber, string mobilePhone)
        {
            // Both values go unencoded in the query string. The empty object is sent only so the
            // POST has a body.
            var response=await HttpBase.PostRaw("card/?cardNumber=" + cardNumber + "&mobilePhone=" + mobilePhone, new object());
            return new ApiResult<bool>(response.IsSuccessStatusCode,response.StatusCode,response.IsSuccessStatusCode);
        }
        /// <summary>
        /// Request for cancellation of given card 
        /// </summary>
        /// <param name="cardNumber">Card number which to cancel</param>
        /// <param name="mobilePhone">Member's mobile phone which lately assigned card </param>
        /// <param name="description">Why for which reason cancel to associate card</param>
        public static async Task<ApiResult<bool>> CardCancellation(string cardNumber, string mobilePhone, string description)
        {
            // Cancellation is sent as a GET on the same "card/" route, told apart by its
            // parameters. The description text is URL-encoded.
            var response=await HttpBase.GetRaw("card/?cardNumber=" + cardNumber + "&mobilePhone=" + mobilePhone + "&description=" + description.ToUrlString());
            return new ApiResult<bool>(response.IsSuccessStatusCode,response.StatusCode,response.IsSuccessStatusCode);
        }
        
    }
}
