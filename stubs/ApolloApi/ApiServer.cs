// Stand-in for the mall's web API that 005_ApolloServiceProxy talks to. It is a document store
// kept in memory by route, not the real business rules: it knows no route, only that a path is a
// collection, or a collection followed by an id (Handle tells which). Sign-in (token/bearer and
// its exchange and renew) issues unsigned JWTs (alg "none") carrying the claims
// Models.UserTokenInfo reads, and ping answers the server time.

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace ApolloApi
{
    /// <summary>
    /// A file that arrived as a multipart POST.
    /// </summary>
    public class Upload
    {
        public int Id { get; set; }
        public string ContentType { get; set; }
        public byte[] Bytes { get; set; }
    }

    public sealed class ApiServer : IDisposable
    {
        private readonly WebApplication app;
        private readonly object gate = new object();
        private readonly Dictionary<string, List<JsonObject>> collections = new Dictionary<string, List<JsonObject>>();
        private readonly Dictionary<string, long> counters = new Dictionary<string, long>();
        private readonly Dictionary<int, Upload> uploads = new Dictionary<int, Upload>();

        /// <summary>
        /// What the proxy's base path should be set to, e.g. http://127.0.0.1:5099/api.
        /// </summary>
        public string BaseUrl { get; }

        public Upload LastUpload { get; private set; }

        /// <summary>
        /// The method, path and query of the last request as received, e.g.
        /// "GET /api/campaign/?isActive=true".
        /// </summary>
        public string LastRequest { get; private set; }

        /// <summary>
        /// Starts listening on 127.0.0.1; port 0 takes a free port.
        /// </summary>
        public static ApiServer Start(int port = 0) => new ApiServer(port);

        private ApiServer(int port)
        {
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            app = builder.Build();
            app.Run(Handle);
            app.StartAsync().GetAwaiter().GetResult();
            BaseUrl = $"http://127.0.0.1:{new Uri(app.Urls.First()).Port}/api";
        }

        /// <summary>
        /// Stores documents as a POST to the collection would, for what this client only reads
        /// and others create (pending receipts).
        /// </summary>
        public void Seed(string collection, params object[] documents)
        {
            lock (gate)
                foreach (object document in documents)
                    Store(collection.ToLowerInvariant(), JsonSerializer.SerializeToNode(document).AsObject());
        }

        public Task WaitForShutdownAsync() => app.WaitForShutdownAsync();

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
        }

        private async Task Handle(HttpContext ctx)
        {
            LastRequest = $"{ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString}";
            string raw = ctx.Request.Path.Value?.Trim('/') ?? "";
            if (raw.StartsWith("api/", StringComparison.OrdinalIgnoreCase) || raw.Equals("api", StringComparison.OrdinalIgnoreCase))
                raw = raw.Length > 3 ? raw.Substring(4) : "";
            string path = raw.ToLowerInvariant();
            string method = ctx.Request.Method.ToUpperInvariant();
            bool post = method == "POST";

            if (path == "ping")
            {
                await Reply(ctx, 200, new JsonObject { ["Message"] = "pong", ["ServerDateTime"] = DateTimeOffset.Now });
                return;
            }
            if (post && path == "token/bearer")
            {
                await Login(ctx);
                return;
            }
            if (post && (path == "token/bearer/renew" || path.StartsWith("token/bearer/exchange/")))
            {
                JsonObject claims = BearerClaims(ctx);
                if (claims == null)
                {
                    await Reply(ctx, 401, JsonValue.Create("Bearer token required"));
                    return;
                }
                if (path != "token/bearer/renew")
                    claims["MallCode"] = raw.Substring(raw.LastIndexOf('/') + 1);
                await Reply(ctx, 200, JsonValue.Create(Jwt(claims)));
                return;
            }

            // An item is named by ?id=, or by a last segment that names a document of the parent
            // collection (else of the first segment's collection, when the path holds no
            // documents of its own), or by a last number or Guid when the path holds no documents;
            // anything else is a collection, so a path ending in an id can hold a list of its own.
            string[] segments = path.Split('/');
            string collection = path, id = ctx.Request.Query["id"].ToString();
            if (id.Length == 0)
                id = null;
            if (id == null && segments.Length > 1)
            {
                string last = segments[segments.Length - 1], parent = path.Substring(0, path.LastIndexOf('/'));
                lock (gate)
                {
                    bool own = Docs(path).Any();
                    if (Find(parent, last) != null || !own && IsId(last))
                        (collection, id) = (parent, last);
                    else if (!own && Find(segments[0], last) != null)
                        (collection, id) = (segments[0], last);
                }
            }
            bool isItem = id != null;

            if (post && ctx.Request.HasFormContentType)
            {
                IFormFile part = (await ctx.Request.ReadFormAsync()).Files.FirstOrDefault();
                if (part == null)
                {
                    await Reply(ctx, 400, JsonValue.Create("No file"));
                    return;
                }
                using var stream = new MemoryStream();
                await part.CopyToAsync(stream);
                Upload upload;
                lock (gate)
                {
                    upload = new Upload { Id = uploads.Count + 1, ContentType = part.ContentType, Bytes = stream.ToArray() };
                    uploads[upload.Id] = upload;
                    LastUpload = upload;
                }
                await Reply(ctx, 200, JsonValue.Create(upload.Id));
                return;
            }

            JsonNode body = null;
            if (method == "POST" || method == "PUT" || method == "PATCH")
            {
                string text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                body = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text);
            }

            int status = 200;
            JsonNode answer = null;
            Upload file = null;
            lock (gate)
            {
                switch (method)
                {
                    case "GET":
                    case "HEAD":
                        if (!isItem)
                        {
                            // Query values filter the list ($skip and $take page it).
                            IEnumerable<JsonObject> list = Docs(collection).Where(d => Matches(d, ctx.Request.Query));
                            if (int.TryParse(ctx.Request.Query["$skip"], out int skip))
                                list = list.Skip(skip);
                            if (int.TryParse(ctx.Request.Query["$take"], out int take))
                                list = list.Take(take);
                            answer = new JsonArray(list.Select(d => d.DeepClone()).ToArray());
                            break;
                        }
                        answer = Find(collection, id)?.DeepClone();
                        if (answer == null && int.TryParse(id, out int uploadId))
                            uploads.TryGetValue(uploadId, out file);
                        break;

                    case "POST":
                        // Each object of an array body is stored as a document of its own.
                        foreach (JsonObject created in Objects(body))
                            Store(path, created);
                        answer = body?.DeepClone();
                        break;

                    case "PUT":
                        List<JsonObject> docs = Docs(collection);
                        List<JsonObject> replacements = Objects(body).ToList();
                        List<int> indexes = replacements.Select(r => docs.IndexOf(Find(collection, IdOf(r) ?? id))).ToList();
                        if (replacements.Count == 0 || indexes.Contains(-1))
                            break;
                        for (int i = 0; i < indexes.Count; i++)
                            docs[indexes[i]] = replacements[i];
                        answer = body.DeepClone();
                        break;

                    case "PATCH":
                        JsonObject target = isItem ? Find(collection, id) : null;
                        if (target != null && body is JsonObject fields)
                        {
                            foreach (var field in fields)
                            {
                                string name = FieldName(target, field.Key) ?? field.Key;
                                target[name] = field.Value?.DeepClone();
                            }
                            answer = target.DeepClone();
                        }
                        break;

                    case "DELETE":
                        // A collection loses the documents its query values match (all, without
                        // any); 404 when there was none.
                        JsonObject gone = isItem ? Find(collection, id) : null;
                        if (gone != null && Docs(collection).Remove(gone) || !isItem && Docs(collection).RemoveAll(d => Matches(d, ctx.Request.Query)) > 0)
                            answer = JsonValue.Create(true);
                        break;

                    default:
                        status = 405;
                        break;
                }
            }
            if (file != null)
            {
                // An id that names no document but an uploaded file gives the file back.
                ctx.Response.ContentType = file.ContentType;
                ctx.Response.ContentLength = file.Bytes.Length;
                if (method == "GET")
                    await ctx.Response.Body.WriteAsync(file.Bytes);
                return;
            }
            if (answer == null && status == 200 && method != "POST")
                status = 404;
            await Reply(ctx, status, answer);
        }

        private static Task Reply(HttpContext ctx, int status, JsonNode body)
        {
            ctx.Response.StatusCode = status;
            if (body == null || HttpMethods.IsHead(ctx.Request.Method))
                return Task.CompletedTask;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            return ctx.Response.WriteAsync(body.ToJsonString());
        }

        private static bool IsId(string segment) => long.TryParse(segment, out _) || Guid.TryParse(segment, out _);

        private List<JsonObject> Docs(string collection)
        {
            if (!collections.TryGetValue(collection, out List<JsonObject> docs))
                collections[collection] = docs = new List<JsonObject>();
            return docs;
        }

        /// <summary>
        /// The document whose id is the given one, else the first with a string field holding it
        /// (members are named by mobile phone, shops by board name, sectors by name).
        /// </summary>
        private JsonObject Find(string collection, string id) =>
            id == null ? null :
            Docs(collection).FirstOrDefault(d => string.Equals(IdOf(d), id, StringComparison.OrdinalIgnoreCase))
            ?? Docs(collection).FirstOrDefault(d => d.Any(p => p.Value is JsonValue v && v.GetValueKind() == JsonValueKind.String
                && string.Equals(v.GetValue<string>(), id, StringComparison.OrdinalIgnoreCase)));

        private static IEnumerable<JsonObject> Objects(JsonNode body) =>
            body is JsonArray array ? array.OfType<JsonObject>() : body is JsonObject single ? new[] { single } : Enumerable.Empty<JsonObject>();

        /// <summary>
        /// True when every non-empty query value (but id and $-options) equals the document's field
        /// of that name; a field the document lacks does not filter.
        /// </summary>
        private static bool Matches(JsonObject doc, IQueryCollection query) =>
            query.Where(q => q.Key != "id" && !q.Key.StartsWith('$') && !string.IsNullOrEmpty(q.Value)).All(q =>
            {
                string text = Text(doc.FirstOrDefault(p => p.Key.Equals(q.Key, StringComparison.OrdinalIgnoreCase)).Value);
                return text == null || string.Equals(text, q.Value, StringComparison.OrdinalIgnoreCase);
            });

        /// <summary>
        /// The id property is "Id" in any casing, else "Key" (the containers are keyed by Guid).
        /// </summary>
        private static string IdName(JsonObject doc) => FieldName(doc, "id") ?? FieldName(doc, "key");

        private static string IdOf(JsonObject doc)
        {
            string name = IdName(doc);
            return name == null ? null : Text(doc[name]);
        }

        /// <summary>
        /// The document's own spelling of a field name, matched in any casing; null when missing.
        /// </summary>
        private static string FieldName(JsonObject doc, string name) =>
            doc.Select(p => p.Key).FirstOrDefault(k => k.Equals(name, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// A string value as it is, any other value as its JSON text; null for null.
        /// </summary>
        private static string Text(JsonNode value) =>
            value == null ? null : value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : value.ToJsonString();

        /// <summary>
        /// Fills in a missing, zero, null or empty-Guid id (ints count up per collection; Guid ids
        /// stay Guids) and stores the document, replacing one with the same id.
        /// </summary>
        private void Store(string collection, JsonObject doc)
        {
            string name = IdName(doc) ?? "Id";
            JsonNode value = doc[name];
            counters.TryGetValue(collection, out long counter);
            if (value != null && value.GetValueKind() == JsonValueKind.Number && long.TryParse(value.ToJsonString(), out long given) && given != 0)
                counters[collection] = Math.Max(counter, given);
            else if (value != null && value.GetValueKind() == JsonValueKind.String)
            {
                string text = value.GetValue<string>();
                if (string.IsNullOrEmpty(text) || Guid.TryParse(text, out Guid guid) && guid == Guid.Empty)
                    doc[name] = Guid.NewGuid().ToString();
            }
            else if (value == null || value.GetValueKind() == JsonValueKind.Number)
                doc[name] = counters[collection] = counter + 1;

            List<JsonObject> docs = Docs(collection);
            string id = IdOf(doc);
            docs.RemoveAll(d => string.Equals(IdOf(d), id, StringComparison.OrdinalIgnoreCase));
            docs.Add(doc);
        }

        private static async Task Login(HttpContext ctx)
        {
            JsonObject model = JsonNode.Parse(await new StreamReader(ctx.Request.Body).ReadToEndAsync()) as JsonObject;
            string Field(string name) => model?.FirstOrDefault(p => p.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Value?.ToString();
            string username = Field("Username"), password = Field("Password"), mallCode = Field("MallCode");
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                await Reply(ctx, 401, JsonValue.Create("Username and password are required"));
                return;
            }
            var claims = new JsonObject
            {
                ["UserId"] = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(username.ToLowerInvariant()))).ToString(),
                ["Username"] = username,
                ["MallCode"] = mallCode ?? "",
                ["Level"] = "Administrator",
                ["Email"] = username.Contains('@') ? username : "",
                ["Culture"] = "en-US",
                ["MallCulture"] = "en-US",
                ["ReceiptsRequireApproval"] = "False",
                ["ReceiptsRequireImage"] = "False",
                ["FieldSettingName"] = "Default",
            };
            await Reply(ctx, 200, JsonValue.Create(Jwt(claims)));
        }

        /// <summary>
        /// The claims of the token in the Authorization header ("Bearer x" or the bare token), or
        /// null when there is none or it can't be read.
        /// </summary>
        private static JsonObject BearerClaims(HttpContext ctx)
        {
            string header = ctx.Request.Headers.Authorization.ToString().Trim();
            string token = header.Contains(' ') ? header.Substring(header.LastIndexOf(' ') + 1) : header;
            string[] parts = token.Split('.');
            if (parts.Length < 2)
                return null;
            try
            {
                return JsonNode.Parse(Base64Url.DecodeFromChars(parts[1])) as JsonObject;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Gives the claims a new TokenGuid, iat now and exp 24 hours ahead, and writes them as an
        /// unsigned JWT.
        /// </summary>
        private static string Jwt(JsonObject claims)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            claims["TokenGuid"] = Guid.NewGuid().ToString();
            claims["iat"] = now;
            claims["exp"] = now + 24 * 3600;
            static string Part(string json) => Base64Url.EncodeToString(Encoding.UTF8.GetBytes(json));
            return Part("{\"alg\":\"none\",\"typ\":\"JWT\"}") + "." + Part(claims.ToJsonString()) + ".";
        }
    }

    public static class Program
    {
        /// <summary>
        /// dotnet run --project stubs/ApolloApi -- [port]   (default 5099)
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5099;
            using ApiServer server = ApiServer.Start(port);
            Console.WriteLine($"Listening on {server.BaseUrl}");
            server.WaitForShutdownAsync().GetAwaiter().GetResult();
        }
    }
}
