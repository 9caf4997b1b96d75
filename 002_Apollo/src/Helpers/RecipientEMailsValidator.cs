using System;
using System.Linq;
using System.Net.Mail;

namespace Apollo.Helpers
{
    /// <summary>
    /// Checks a list of recipient addresses, split by commas, semicolons or white space.
    /// </summary>
    public static class RecipientEMailsValidator
    {
        /// <summary>
        /// The addresses that are not valid, one per line; empty when every address is valid
        /// (an empty list included).
        /// </summary>
        public static string ValidateEMails(string eMails)
        {
            var invalid = (eMails ?? string.Empty)
                .Split(new[] { ',', ';', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(m => !MailAddress.TryCreate(m, out var address) || address.Address != m);
            return string.Join(Environment.NewLine, invalid);
        }
    }
}
