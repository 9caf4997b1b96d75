/*
 * Pairs a message text with an HTTP status code and holds no logic.
 */
using System.Net;

namespace ApolloServiceProxy
{
    public class HttpResponsStatus
    {
        public string Message { get; set; }
        public HttpStatusCode HttpStatusCode { get; set; }
    }
}
