/*
 * Pairs a client's Guid with the name of a social media entry.
 */
using System;

namespace Models
{
    public class SocialMedia
    {
        public Guid ClientId { get; set; }

        public string Name { get; set; }
    }
}
