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

        private string Dsn { get; }

        private List<Breadcrumb> Trails { get; } = new List<Breadcrumb>();

        public void Capture(SentryEvent @event)
        {
            lock (Sent)
                Sent.Add((Dsn, @event));
        }

        public Task CaptureAsync(SentryEvent @event)
        {
            Capture(@event);
            return Task.CompletedTask;
        }

        public void AddTrail(Breadcrumb breadcrumb)
        {
            Trails.Add(breadcrumb);
        }
    }
}
