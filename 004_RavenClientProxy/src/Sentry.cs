/*
 * Sends exceptions to Sentry through SharpRaven clients, choosing one client by the exception's
 * Source string. Both capture methods follow the same path: they skip Source "905", fall back to
 * the "Unhandled" client for unknown sources, copy extra data into Exception.Data, and then send
 * an event tagged with the mall code and machine name. Any error along the way is swallowed, so
 * capturing never throws to the caller.
 */
using System;
using System.Collections.Generic;
using SharpRaven;
using SharpRaven.Data;


namespace RavenClientProxy
{
    public static class Sentry
    {
        const string ApolloClientHandled =
            "https://CLIENT_HANDLED_PUBLIC_KEY@sentry.io/CLIENT_HANDLED_PROJECT_ID";

        const string ApolloApiHandled =
            "https://API_HANDLED_PUBLIC_KEY@sentry.io/API_HANDLED_PROJECT_ID";

        const string ApolloApiUnhandled =
            "https://API_UNHANDLED_PUBLIC_KEY@sentry.io/API_UNHANDLED_PROJECT_ID";

        /// <summary>
        /// Keys are matched exactly against Exception.Source. Several keys share the same DSN, but
        /// each key gets its own client instance.
        /// </summary>
        static Dictionary<string, RavenClient> RavenClients { get; } = new Dictionary<string, RavenClient>
        {
            { "Apollo", new RavenClient(ApolloClientHandled) },
            { "Service", new RavenClient(ApolloApiHandled) },
            { "Business", new RavenClient(ApolloApiHandled) },
            { "DataAccess", new RavenClient(ApolloApiHandled) },
            { "LocalizationService", new RavenClient(ApolloApiHandled) },
            { "Unhandled", new RavenClient(ApolloApiUnhandled) }
        };

        public static async void CaptureExceptionAsync(this Exception exception, Dictionary<string, object> additionalData, string mallCode)
        {
            try
            {
                var source = exception.Source ?? "null";

                if (source == "905")
                    return;

                // A null Source has already become "null", which is not a key, so it is also
                // routed to "Unhandled".
                if (!RavenClients.ContainsKey(source))
                    source = "Unhandled";

                // Data.Add throws when a key already exists in Exception.Data; the catch then ends
                // the method and no event is sent.
                if (additionalData != null)
                    foreach (var k in additionalData)
                        exception.Data.Add(k.Key, k.Value);

                // MACHINE comes from the DC environment variable, or "x-Client" when that variable
                // is unset.
                await RavenClients[source].CaptureAsync(new SentryEvent(exception)
                {
                    Tags = new Dictionary<string, string> {
                        { "MALLCODE" , mallCode},
                        {"MACHINE" , Environment.GetEnvironmentVariable("DC") ?? "x-Client"}
                    }
                });
            }
            catch
            {
                // Do not throw exception in exception capture
            }
        }

        public static void CaptureException(this Exception exception, Dictionary<string, object> additionalData, string mallCode)
        {
            try
            {
                // A null exception gives the source "null" here instead of throwing at this line.
                var source = exception?.Source ?? "null";

                if (source == "905")
                    return;

                if (!RavenClients.ContainsKey(source))
                    source = "Unhandled";

                if (additionalData != null)
                    foreach (var k in additionalData)
                        exception.Data.Add(k.Key, k.Value);

                RavenClients[source].Capture(new SentryEvent(exception)
                {
                    Tags = new Dictionary<string, string> {
                        { "MALLCODE" , mallCode},
                        {"MACHINE" , Environment.GetEnvironmentVariable("DC") ?? "x-Client"
                        }
                    }
                });
            }
            catch
            {
                // Do not throw exception in exception capture
            }
        }

        /// <summary>
        /// Breadcrumbs are recorded only on the "Apollo" client.
        /// </summary>
        public static void AddTrail(Breadcrumb breadcrumb)
        {
            RavenClients["Apollo"].AddTrail(breadcrumb);
        }
    }
}
