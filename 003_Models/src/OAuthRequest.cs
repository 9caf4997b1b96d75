/*
 * Read-only wrapper around a single OAuth access token.
 */
namespace Models
{
    public readonly struct OAuthRequest
    {
        public OAuthRequest(string accessToken)
        {
            AccessToken = accessToken;
        }
        public string AccessToken { get; }
    }
}
