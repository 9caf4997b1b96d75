/*
 * Loads a mall through the service proxy, either by an explicit code or by the code in
 * State.CurrentMallInfo, and wraps it in an ObservableMall. A non-success status yields a wrapper
 * around an empty Models.Mall rather than null.
 */
using System.Threading.Tasks;
using Apollo.Observables;
using ApolloServiceProxy;
using Models;

namespace Apollo.Informations
{
    public static class MallInformation
    {
        public static async Task<ObservableMall> Get(string mallCode)
        {
            var resultProxy = await ApolloServiceProxy.Mall.Get(mallCode);
            return resultProxy.IsSuccessStatusCode ? new ObservableMall(resultProxy.Result) : new ObservableMall(new Models.Mall());
        }

        public static async Task<ObservableMall> Get()
        {
            var resultProxy = await ApolloServiceProxy.Mall.Get(State.CurrentMallInfo.Code);
            return resultProxy.IsSuccessStatusCode ? new ObservableMall(resultProxy.Result) : new ObservableMall(new Models.Mall());
        }
    }
}
