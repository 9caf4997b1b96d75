using System;
using System.Linq;
using System.Threading.Tasks;
using ApolloServiceProxy;
using Xunit;
using static Apollo.Tests.ApiFixture;

namespace Apollo.Tests
{
    /// <summary>
    /// The start's own path through the proxy, as StartupWindow, Login and MainWindow join it.
    /// </summary>
    [Collection("Api")]
    public class StartupProxyTests
    {
        private readonly ApiFixture api;

        public StartupProxyTests(ApiFixture api) => this.api = api;

        [Fact]
        public async Task ATokenForOneMallAndARequestForAnotherIsExchangedAndTheUsersMallsRead()
        {
            // Reading the fixture's token also signs the shared session in to its mall, M1.
            var user = Token.GetUserInfo(api.Jwt);
            api.Server.Seed($"user/{user.UserId}/malls",
                new Models.UserMall { UserId = user.UserId, MallCode = "M1", MallName = "First" },
                new Models.UserMall { UserId = user.UserId, MallCode = "M2", MallName = "Second" });
            try
            {
                // As StartupWindow does with the token and mall code of its command line.
                var mallCode = "M2";
                var (token, tokenInfo) = (api.Jwt, Token.GetUserInfo(api.Jwt));
                Assert.Equal("M1", tokenInfo.MallCode);
                // A token for another mall is exchanged, never reused.
                if (tokenInfo.MallCode != mallCode)
                    (token, tokenInfo) = Ok(await Token.Exchange(api.Jwt, mallCode));

                Assert.Equal(("M2", user.Username), (tokenInfo.MallCode, tokenInfo.Username));
                Assert.NotEqual(api.Jwt, token);
                // The exchange also moves the global session to M2, which is why the finally block
                // signs back in.
                Assert.Equal("M2", Initialize.UserTokenInfo.MallCode);

                var malls = await Mall.GetUserMalls();
                // GetUserMalls maps mall code to mall name and is not wrapped in a result.
                Assert.Equal("Second", malls[mallCode]);
                Assert.Equal(new[] { "M1", "M2" }, malls.Keys.OrderBy(k => k));
            }
            finally
            {
                // Signs the shared session back in to the fixture's mall.
                Token.GetUserInfo(api.Jwt);
            }
        }

        [Fact]
        public async Task MallsAreCreatedReadAndTheirSidebarChanged()
        {
            Ok(await Mall.Create(new Models.Mall { Code = "new1", Name = "New mall", Culture = "tr-TR", CardPrefix = "9" }));
            var mall = Ok(await Mall.Get("new1"));
            Assert.Equal(("New mall", "9"), (mall.Name, mall.CardPrefix));

            Assert.True(Ok(await Mall.UpdateSidebarSetting(new Models.MallSidebarSetting("new1") { PendingReceipt = true })));
            var sidebar = Ok(await Mall.Get("new1")).MallSidebarSetting;
            // Only PendingReceipt is set, yet Reports still reads true after the update.
            Assert.True(sidebar.PendingReceipt && sidebar.Reports);

            Assert.NotEqual(default, Ok(await Ping.GetMallDate()).ServerDateTime);
        }

        [Fact]
        public async Task TheMenusExcelListsAreAskedForWithTheirRecipients()
        {
            Assert.True(Ok(await Report.MemberExcelReport("a@b.c")));
            // The recipients are escaped, so '@' goes out as %40.
            Assert.Equal("GET /api/report/memberexcellist/?recipients=a%40b.c", api.Server.LastRequest);

            var day = new DateTime(2024, 1, 2);
            // Two date ranges are passed. The amounts are 100m and 10m, sent as 100 and 10, and
            // the null member filter is sent empty.
            Assert.True(Ok(await Report.ReceiptExcelReport(day, day.AddDays(1), day, day.AddDays(1), "a@b.c", 100m, 10m, null, "555")));
            Assert.StartsWith("GET /api/report/receiptexcellist/?startDate=", api.Server.LastRequest);
            // The amounts go out with the maximum before the minimum, whatever order the arguments
            // come in.
            Assert.Contains("&recipients=a%40b.c&maxAmount=100&minAmount=10&memberFilterId=&mobilePhone=555", api.Server.LastRequest);
        }
    }
}
