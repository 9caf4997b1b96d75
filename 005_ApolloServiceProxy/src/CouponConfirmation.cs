using System.Threading.Tasks;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Static wrappers over the CouponConfirmation endpoints; every method returns a null value
    /// whenever the status code is not a success, so callers must check the success flag before
    /// reading the value.
    /// </summary>
    public class CouponConfirmation
    {
        /// <summary>
        /// Verilmiş olan kupon numarasının onaylanmış olup olmadığını veren fonksiyon.
        /// </summary>
        /// <param name="couponNumber">Kupon Numarası</param>
        /// <param name="giftId"></param>
        /// <returns></returns>
        public static async Task<ApiResult<bool?>> Approval(int couponNumber, int giftId)
        {
            // The raw response is used so the body can be parsed only on success; an error body
            // would not parse as a boolean.
            var response = await HttpBase.GetRaw($"CouponConfirmation/Approval/{couponNumber}?giftId={giftId}");

            var json = await response.Content.ReadAsStringAsync();
            // bool.Parse accepts only "true" or "false" (any case, surrounding whitespace
            // allowed), so a success body in any other form throws instead of returning a result.
            bool? value = response.IsSuccessStatusCode ? bool.Parse(json) : null;

            return new ApiResult<bool?>(value, response.StatusCode, response.IsSuccessStatusCode);
        }
        /// <summary>
        /// Eğer HerKupondaÖdülVar özelliğine sahipse, verilmiş olan Özel Seri Numarasını onaylar. Onaylıyorsa true dönderir, değilse false döner.
        /// Eğer HerKupondaÖdülVar özelliğine sahipse verilmiş olan klasik kupon numarasını teyit eder. Teyit ediyorsa true, değilse false döner.
        /// </summary>
        /// <param name="couponNumber">Karşı çapraz tarafın, Kupon Boyutundaki Numara</param>
        /// <param name="giftId"></param>
        /// <param name="customSerialNumber">Eğer varsa Özel Seri Numarası</param>
        /// <returns></returns>
        public static async Task<ApiResult<bool?>> Approval(int couponNumber, int giftId, string customSerialNumber)
        {
            // The custom serial number is put into the query string unescaped, so characters such
            // as '&' or '#' in it change the request.
            var response = await HttpBase.GetRaw($"CouponConfirmation/Approval/{couponNumber}?giftId={giftId}&customSerialNumber={customSerialNumber}");

            var json = await response.Content.ReadAsStringAsync();
            bool? value = response.IsSuccessStatusCode ? bool.Parse(json) : null;

            return new ApiResult<bool?>(value, response.StatusCode, response.IsSuccessStatusCode);
        }
        /// <summary>
        /// Verilmiş olan Özel Seri Numarasını Onaylar.
        /// </summary>
        /// <param name="customSerialNumber">Özel Seri Numarası</param>
        /// <returns></returns>
        public static async Task<ApiResult<bool?>> Approval(string customSerialNumber)
        {
            // With no coupon number in the path, this overload relies only on the custom serial
            // number query value.
            var response = await HttpBase.GetRaw($"CouponConfirmation/Approval?customSerialNumber={customSerialNumber}");

            var json = await response.Content.ReadAsStringAsync();
            bool? value = response.IsSuccessStatusCode ? bool.Parse(json) : null;

            return new ApiResult<bool?>(value, response.StatusCode, response.IsSuccessStatusCode);
        }
        /// <summary>
        /// Kupon numarasının teyitli olup olmadığını kontrol eder.
        /// Eğer her kuponda ödül varsa kupon numarasını değil, özel seri numarasının teyitli olup olmadığını kontrol eder
        /// </summary>
        /// <param name="couponNumber">Kupon numaranızı girin.</param>
        /// <param name="giftId"></param>
        /// <returns></returns>
        public static async Task<ApiResult<bool?>> CheckState(int couponNumber, int giftId)
        {
            // CheckState uses the same route shape as Approval, so the two differ only in the
            // action segment.
            var response = await HttpBase.GetRaw($"CouponConfirmation/CheckState/{couponNumber}?giftId={giftId}");

            var json = await response.Content.ReadAsStringAsync();
            bool? value = response.IsSuccessStatusCode ? bool.Parse(json) : null;

            return new ApiResult<bool?>(value, response.StatusCode, response.IsSuccessStatusCode);
        }
        /// <summary>
        /// Kupon numarasının teyitli olup olmadığını kontrol eder.
        /// Eğer her kuponda ödül varsa kupon numarasını değil, özel seri numarasının teyitli olup olmadığını kontrol eder
        /// </summary>
        /// <param name="couponNumber">Kupon Numarası</param>
        /// <param name="giftId"></param>
        /// <param name="customSerialNumber">Özel seri numaranız</param>
        /// <returns></returns>
        public static async Task<ApiResult<bool?>> CheckState(int couponNumber, int giftId, string customSerialNumber)
        {
            // As with Approval, the custom serial number goes into the URL without escaping.
            var response = await HttpBase.GetRaw($"CouponConfirmation/CheckState/{couponNumber}?giftId={giftId}&customSerialNumber={customSerialNumber}");

            var json = await response.Content.ReadAsStringAsync();
            bool? value = response.IsSuccessStatusCode ? bool.Parse(json) : null;

            return new ApiResult<bool?>(value, response.StatusCode, response.IsSuccessStatusCode);
        }
        /// <summary>
        /// Verilmiş olan özel seri numarasının teyitli olup olmadığını kontrol eder.
        /// </summary>
        /// <param name="customSerialNumber">Özel Seri Numarası</param>
        /// <returns></returns>
        public static async Task<ApiResult<bool?>> CheckState(string customSerialNumber)
        {
            var response = await HttpBase.GetRaw($"CouponConfirmation/CheckState?customSerialNumber={customSerialNumber}");

            var json = await response.Content.ReadAsStringAsync();
            bool? value = response.IsSuccessStatusCode ? bool.Parse(json) : null;

            return new ApiResult<bool?>(value, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
