// Stand-in for the SharpRaven error-tracking client, which NuGet does not serve here.
// Only the members that RavenClientProxy/Sentry.cs calls. Nothing is sent anywhere: each event
// is kept in Sent, with the DSN of the client that took it, where a test can read it.
using System.Collections.Generic;
using System.Threading.Tasks;
using SharpRaven.Data;

namespace SharpRaven
{
    public class RavenClient
    {
        public static List<(string Dsn, SentryEvent Event)> Sent { get; } = new List<(string, SentryEvent)>();

        public RavenClient(string dsn)
        {
            Dsn = dsn;
        }

        public string Dsn { get; }

        public List<Breadcrumb> Trails { get; } = new List<Breadcrumb>();

        public string Capture(SentryEvent @event)
        {
            @event.Breadcrumbs = new List<Breadcrumb>(Trails);
            lock (Sent)
                Sent.Add((Dsn, @event));
            return @event.EventId;
        }

        public Task<string> CaptureAsync(SentryEvent @event)
        {
            return Task.FromResult(Capture(@event));
        }

        public void AddTrail(Breadcrumb breadcrumb)
        {
            Trails.Add(breadcrumb);
        }
    }
}
