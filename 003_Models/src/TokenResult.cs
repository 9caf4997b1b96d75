/*
 * Result of issuing a token: the mall code and name with the token's Guid.
 */
using System;

namespace Models
{
    public class TokenResult
    {
        public string MallCode { get; set; }
        public string MallName { get; set; }

        public Guid Token { get; set; }
    }
}
