/*
 * One named container with a Guid key and an int Type, recording the creator's id and name and the
 * creation time.
 */
using Newtonsoft.Json;
using System;

namespace Models
{
    public class Container
    {
        public Guid Key { get; set; }
        public int Type { get; set; }
        public string Name { get; set; }
        public Guid CreatedById { get; set; }
        public string CreatedByName { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }
}
