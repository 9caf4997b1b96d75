/*
 * Carries the mall code, username and password submitted together as login credentials.
 */
namespace Models
{
    public class Authentication
    {
        public string MallCode { get; set; }
        public string Password { get; set; }
        public string Username { get; set; }
    }
}
