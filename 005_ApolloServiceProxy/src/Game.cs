/*
 * CRUD wrappers for the Game routes. GetList, Get and Create return the deserialized payload from
 * HttpBase, while Update and Delete read the raw response and return its success flag as a bool
 * result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    public static class Game
    {
        // Kendi gamelerini listeler
        public static async Task<ApiResult<IEnumerable<Models.Game>>> GetList()
        {
            return await HttpBase.Get<IEnumerable<Models.Game>>("Game");
        }

        //Id'ye göre game bilgisini getirir
        public static async Task<ApiResult<Models.Game>> Get(int id)
        {
            return await HttpBase.Get<Models.Game>($"Game/{id}");
        }

        //Yeni game oluşturur
        public static async Task<ApiResult<Models.Game>> Create(Models.Game model)
        {
            return await HttpBase.Post("Game", model);
        }

        //bilgileri günceller
        public static async Task<ApiResult<bool>> Update(Models.Game model)
        {
            // The full model goes in the body with PUT to the base route, so no id is placed in
            // the URL, and a failed status code becomes a false value in the result.
            var response = await HttpBase.PutRaw("Game", model);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        //kaydı siler
        public static async Task<ApiResult<bool>> Delete(int id)
        {
            var response = await HttpBase.DeleteRaw($"Game/{id}");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
