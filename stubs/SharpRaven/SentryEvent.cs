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

        public IDictionary<string, string> Tags { get; set; } = new Dictionary<string, string>();
    }

    public class Breadcrumb
    {
    }
}
