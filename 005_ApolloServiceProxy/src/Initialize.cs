using System.IdentityModel.Tokens.Jwt;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// The settings every request is built from: base path, bearer token, mall code and proxy.
    /// Each change drops the clients that HttpClientFactory handed out, so the next call uses it.
    /// </summary>
    public class Initialize
    {
        private static readonly Initialize Instance = new Initialize();

        /// <summary>
        /// The user read from the current token; HttpBase renews the token when it nears expiry.
        /// </summary>
        public static UserTokenInfo UserTokenInfo { get; private set; }

        internal string BasePath { get; private set; }
        internal string Token { get; private set; }
        internal string MallCode { get; private set; }
        internal string ProxyStatus { get; private set; } = "0";
        internal string ProxyServer { get; private set; }
        internal string ProxyPort { get; private set; }
        internal string ProxyUsername { get; private set; }
        internal string ProxyPassword { get; private set; }

        public static Initialize Setup()
        {
            return Instance;
        }

        public string GetBasePath()
        {
            return BasePath;
        }

        public Initialize SetBasePath(string basePath)
        {
            BasePath = basePath;
            return Changed();
        }

        public Initialize SetToken(string token)
        {
            Token = token;
            UserTokenInfo = string.IsNullOrEmpty(token) ? null : new UserTokenInfo(new JwtSecurityTokenHandler().ReadJwtToken(token));
            return Changed();
        }

        public Initialize SetMallCode(string mallCode)
        {
            MallCode = mallCode;
            return Changed();
        }

        public Initialize SetProxyStatus(string status)
        {
            ProxyStatus = status;
            return Changed();
        }

        public Initialize SetProxyServer(string server)
        {
            ProxyServer = server;
            return Changed();
        }

        public Initialize SetProxyPort(string port)
        {
            ProxyPort = port;
            return Changed();
        }

        public Initialize SetProxyUsername(string username)
        {
            ProxyUsername = username;
            return Changed();
        }

        public Initialize SetProxyPassword(string password)
        {
            ProxyPassword = password;
            return Changed();
        }

        private Initialize Changed()
        {
            HttpClientFactory.Reset();
            return this;
        }
    }
}
