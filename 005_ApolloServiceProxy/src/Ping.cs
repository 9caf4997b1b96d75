/*
 * Checks that the service answers. Both methods request the same ping path and differ only by the
 * extra true argument that Check passes to HttpBase.Get.
 */
using System;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    public static class Ping
    {
        public static async Task<ApiResult<SuccessResponse>> Check()
        {
            return await HttpBase.Get<SuccessResponse>("ping",true);
        }

        public static async Task<ApiResult<SuccessResponse>> GetMallDate()
        {
            return await HttpBase.Get<SuccessResponse>("ping");
        }
    }
}
