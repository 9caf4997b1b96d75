/*
 * One password reset request for a mobile phone in a mall: a Guid id, an integer Ip, a
 * confirmation code, the request time and a nullable password change time.
 */
using System;

namespace Models
{
    public class ForgottenPasswordRequest
    {
        public Guid Id { get; set; }

        public string MallCode { get; set; }

        public string MobilePhone { get; set; }

        public int Ip { get; set; }

        public string ConfirmationCode { get; set; }

        public DateTime RequestTime { get; set; }

        public DateTime? PasswordChangeTime { get; set; }        
    }
}
