/*
 * Carries a password change for a username in a mall, with old and new passwords.
 */
using System.ComponentModel.DataAnnotations;

namespace Models
{
    public class PasswordChangeRequest
    {
        public string MallCode { get; set; }
        public string Username { get; set; }
        public string NewPassword { get; set; }
        public string OldPassword { get; set; }
    }
}
