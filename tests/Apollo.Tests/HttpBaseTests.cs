using System;
using System.Buffers.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using ApolloApi;
using ApolloServiceProxy;
using Xunit;

namespace Apollo.Tests
{
    /// <summary>
    /// One stand-in server for every proxy test, signed in the way the login window does after
    /// the base path is set the way App.OnStartup does. Initialize is process-wide, so the tests
    /// that use it share this collection and never run side by side.
    /// </summary>
    public sealed class ApiFixture : IDisposable
    {
        public ApiServer Server { get; } = ApiServer.Start();

        public string Jwt { get; }

        public ApiFixture()
        {
            // The base path must be set before Token.Get, or the login would not reach the test
            // server.
            Initialize.Setup().SetBasePath(Server.BaseUrl);
            // Fixture constructors cannot be async, so the login is awaited by blocking.
            var login = Token.Get("M1", "admin@mall", "secret", "1.0").GetAwaiter().GetResult();
            Assert.True(login.IsSuccessStatusCode, login.ResponseErrorMessage);
            // Kept so that tests which alter the token can put the original back.
            Jwt = login.Result.jwt;
        }

        public void Dispose() => Server.Dispose();

        /// <summary>
        /// Asserts the call succeeded and gives its result.
        /// </summary>
        public static T Ok<T>(ApiResult<T> result)
        {
            // On failure the message gives the numeric status and the error, e.g. "404 ...".
            Assert.True(result.IsSuccessStatusCode, $"{(int)result.StatusCode} {result.ResponseErrorMessage}");
            return result.Result;
        }
    }

    /// <summary>
    /// The name must match the [Collection("Api")] on every test class, so they all share one
    /// fixture and never run side by side.
    /// </summary>
    [CollectionDefinition("Api")]
    public class ApiCollection : ICollectionFixture<ApiFixture>
    {
    }

    [Collection("Api")]
    public class HttpBaseTests
    {
        private readonly ApiFixture api;

        public HttpBaseTests(ApiFixture api) => this.api = api;

        [Fact]
        public async Task SignInStoresTheUserAndAnEmptyPasswordIsRefusedWith401()
        {
            // The login in the fixture stored the user name and mall code.
            Assert.Equal(("admin@mall", "M1"), (Initialize.UserTokenInfo.Username, Initialize.UserTokenInfo.MallCode));

            var refused = await Token.Get("M1", "admin@mall", "");
            Assert.False(refused.IsSuccessStatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
            // The error body is a JSON string; its quotes are trimmed off for the message.
            Assert.Equal("Username and password are required", refused.ResponseErrorMessage);
            // A refused login leaves the signed-in user in place.
            Assert.Equal("admin@mall", Initialize.UserTokenInfo.Username);
        }

        [Fact]
        public async Task PathsGetOneSlashBeforeTheQueryOrAtTheEnd()
        {
            await Campaign.GetList(ActivenessFilter.OnlyActives);
            // A query follows a slash after the resource name.
            Assert.Equal("GET /api/campaign/?isActive=true", api.Server.LastRequest);
            await Gift.GetListByQuotaGiftId(3);
            Assert.Equal("GET /api/gift/?quotaGiftId=3", api.Server.LastRequest);
            await Campaign.GetById(5);
            // An id path ends in one slash.
            Assert.Equal("GET /api/campaign/5/", api.Server.LastRequest);
            await FieldSetting.Delete("Short//");
            // Repeated trailing slashes collapse to one.
            Assert.Equal("DELETE /api/fieldSetting/Short/", api.Server.LastRequest);
        }

        [Fact]
        public async Task SentDatesKeepTheirClockReadingAndLoseMillisecondsUnlessUnspecified()
        {
            var news = ApiFixture.Ok(await ReportMailNews.Create(new Models.ReportMailNews
            {
                Name = "Dates",
                StartDate = new DateTime(2024, 5, 6, 7, 8, 9, 345, DateTimeKind.Utc),
                EndDate = new DateTime(2024, 5, 6, 7, 8, 9, 345, DateTimeKind.Local),
                CreatedDateTime = new DateTime(2024, 5, 6, 7, 8, 9, 345),
            }));

            // Utc and Local values both come back reading 07:08:09 without the 345 ms. Only the
            // Unspecified value keeps its milliseconds.
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), news.StartDate);
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), news.EndDate);
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9, 345), news.CreatedDateTime);
        }

        [Fact]
        public async Task RepliesBecomeResultsStatusesAndMessages()
        {
            var pong = await Ping.Check();
            Assert.Equal(("pong", HttpStatusCode.OK, null), (pong.Result.Message, pong.StatusCode, pong.ResponseErrorMessage));

            var missing = await Campaign.GetById(987654);
            // A 404 gives a null result and no error message.
            Assert.Equal((null, HttpStatusCode.NotFound, false, null), (missing.Result, missing.StatusCode, missing.IsSuccessStatusCode, missing.ResponseErrorMessage));
        }

        [Fact]
        public async Task ATokenWithSixHoursOrLessLeftIsRenewedBeforeAGetButNotBeforeAPing()
        {
            try
            {
                // With seven hours left no renewal is due, so the end time must stay the same.
                Initialize.Setup().SetToken(WithExpiry(api.Jwt, TimeSpan.FromHours(7)));
                DateTime sevenHours = Initialize.UserTokenInfo.TokenEndDateTime;
                await Campaign.GetList();
                Assert.Equal(sevenHours, Initialize.UserTokenInfo.TokenEndDateTime);

                Initialize.Setup().SetToken(WithExpiry(api.Jwt, TimeSpan.FromHours(5)));
                // Five hours left, but a ping never renews.
                await Ping.Check();
                Assert.True(Initialize.UserTokenInfo.TokenEndDateTime < DateTime.Now.AddHours(6));
                await Campaign.GetList();
                // The Get renewed the token well past twenty hours and kept the same user.
                Assert.True(Initialize.UserTokenInfo.TokenEndDateTime > DateTime.Now.AddHours(20));
                Assert.Equal("admin@mall", Initialize.UserTokenInfo.Username);
            }
            finally
            {
                // Puts the original token back so later tests in the collection do not see the
                // altered expiry.
                Initialize.Setup().SetToken(api.Jwt);
            }
        }

        [Fact]
        public async Task UploadedImagesLargerThan2592x1944ReachTheServerShrunk()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            // 3000 wide is over the 2592 limit.
            using (var bitmap = new Bitmap(3000, 2000))
                bitmap.Save(file, ImageFormat.Png);
            try
            {
                int id = ApiFixture.Ok(await Content.Upload(file));

                Upload upload = api.Server.LastUpload;
                Assert.Equal((id, "image/png"), (upload.Id, upload.ContentType));
                using (var sent = Image.FromStream(new MemoryStream(upload.Bytes)))
                    Assert.Equal((2592, 1728), (sent.Width, sent.Height));
                // What is stored is the shrunk upload, byte for byte.
                Assert.Equal(upload.Bytes, ApiFixture.Ok(await Content.GetBytes(id)));

                // A tall image is shrunk to 1944 high, not enlarged.
                using (var bitmap = new Bitmap(1000, 3888))
                    bitmap.Save(file, ImageFormat.Png);
                ApiFixture.Ok(await Content.Upload(file));
                using (var sent = Image.FromStream(new MemoryStream(api.Server.LastUpload.Bytes)))
                    Assert.Equal((500, 1944), (sent.Width, sent.Height));
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The same unsigned token with its exp moved to the given time from now.
        /// </summary>
        private static string WithExpiry(string jwt, TimeSpan left)
        {
            // Only the middle, payload part is rewritten; the header and signature parts stay as
            // they were.
            string[] parts = jwt.Split('.');
            var claims = JsonNode.Parse(Base64Url.DecodeFromChars(parts[1]));
            // exp is in Unix seconds, UTC.
            claims["exp"] = DateTimeOffset.UtcNow.Add(left).ToUnixTimeSeconds();
            parts[1] = Base64Url.EncodeToString(Encoding.UTF8.GetBytes(claims.ToJsonString()));
            return string.Join(".", parts);
        }
    }
}
