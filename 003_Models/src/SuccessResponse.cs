/*
 * Returns a message together with the server's time and its UTC offset.
 */
using System;

namespace Models
{
    public class SuccessResponse
    {
        public string Message { get; set; }

        public DateTimeOffset ServerDateTime { get; set; }
    }
}
