/*
 * Wrappers for the GameVariable routes, following the Game pattern but scoped to a parent game:
 * the list is filtered by gameId in the query, and Delete carries both ids. Reads and Create
 * return the payload, while Update and Delete return the status success flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    public static class GameVariable
    {
        // Verilen GameId'e göre game variable listesini getirir
        public static async Task<ApiResult<IEnumerable<Models.GameVariable>>> GetList(int gameId)
        {
            return await HttpBase.Get<IEnumerable<Models.GameVariable>>($"GameVariable/?gameId={gameId}");
        }

        //Id'ye göre game variable bilgisini getirir
        public static async Task<ApiResult<Models.GameVariable>> Get(int id)
        {
            return await HttpBase.Get<Models.GameVariable>($"GameVariable/{id}");
        }

        //Yeni game variable oluşturur
        public static async Task<ApiResult<Models.GameVariable>> Create(Models.GameVariable model)
        {
            return await HttpBase.Post("GameVariable", model);
        }

        //bilgileri günceller
        public static async Task<ApiResult<bool>> Update(Models.GameVariable model)
        {
            var response = await HttpBase.PutRaw("GameVariable", model);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        //gamevariable kaydı siler
        public static async Task<ApiResult<bool>> Delete(int id, int gameId)
        {
            // Both ids are put into the path, with gameId written as a gameId= segment after the
            // variable id, so a variable id of 5 in game 2 requests GameVariable/5/gameId=2.
            var response = await HttpBase.DeleteRaw($"GameVariable/{id}/gameId={gameId}");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
