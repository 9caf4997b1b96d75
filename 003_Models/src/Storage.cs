/*
 * Keeps a string payload under a text key inside a Guid container, with the creator's id, name and
 * time.
 */
using System;

namespace Models
{
    public class Storage
    {
        public string Key { get; set; }

        public Guid ContainerKey { get; set; }

        public string Data { get; set; }

        public Guid CreatedById { get; set; }

        public string CreatedByName { get; set; }

        public DateTime CreatedDateTime { get; set; }
    }
}
