/*
 * Carries old and new passwords without user or mall.
 */
using System.ComponentModel.DataAnnotations;

namespace Models
{
    public class PasswordRequest
    {
        public string NewPassword { get; set; }
        public string OldPassword { get; set; }
    }
}
