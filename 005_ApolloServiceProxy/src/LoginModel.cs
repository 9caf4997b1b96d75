namespace ApolloServiceProxy
{
    /// <summary>
    /// The body of the sign-in request.
    /// </summary>
    public class LoginModel
    {
        public string MallCode { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}
