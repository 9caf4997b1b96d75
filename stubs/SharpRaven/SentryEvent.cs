// Stand-in for SharpRaven's event and breadcrumb types: the data a RavenClient stand-in keeps.
using System;
using System.Collections.Generic;

namespace SharpRaven.Data
{
    public class SentryEvent
    {
        public SentryEvent(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }

        public string EventId { get; } = Guid.NewGuid().ToString("N");

        public IDictionary<string, string> Tags { get; set; } = new Dictionary<string, string>();

        public IList<Breadcrumb> Breadcrumbs { get; set; }
    }

    public class Breadcrumb
    {
        public Breadcrumb(string category)
        {
            Category = category;
        }

        public string Category { get; }

        public string Message { get; set; }
    }
}
