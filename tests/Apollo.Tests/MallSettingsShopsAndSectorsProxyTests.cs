using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using ApolloServiceProxy;
using Xunit;
using static Apollo.Tests.ApiFixture;

namespace Apollo.Tests
{
    /// <summary>
    /// The proxy calls of the mall settings, shop and sector screens that the other proxy tests
    /// leave out. Where the stand-in server can't find the record a call names (updates keyed by
    /// an old name in the query, a PATCH of a whole collection), the request sent is checked.
    /// </summary>
    [Collection("Api")]
    public class MallSettingsShopsAndSectorsProxyTests
    {
        /// <summary>
        /// The "Api" collection shares one fixture and its server with ProxyAreaTests. xUnit runs a
        /// collection's tests one at a time, but records left by one test are visible to the
        /// others.
        /// </summary>
        private readonly ApiFixture api;

        public MallSettingsShopsAndSectorsProxyTests(ApiFixture api) => this.api = api;

        [Fact]
        public async Task PlacesByCountryCityCountyAndDistrict()
        {
            // Places are nested, and each level is created under its parents' names. So country,
            // city, county and district must be created in that order.
            Assert.True(Ok(await Location.Create(new[] { new Models.LocationCountry { Name = "Utopia" } })));
            Assert.True(Ok(await Location.CreateCity("Utopia", new[] { new Models.LocationCity { CountryName = "Utopia", Name = "Amaurot" } })));
            Assert.True(Ok(await Location.CreateCounty("Utopia", "Amaurot", new[] { new Models.LocationCounty { CountryName = "Utopia", CityName = "Amaurot", Name = "Anyder", Population = 9 } })));
            var district = new Models.LocationDistrict { CountryName = "Utopia", CityName = "Amaurot", CountyName = "Anyder", Name = "Old Town" };
            Assert.True(Ok(await Location.CreateDistrict("Utopia", "Amaurot", "Anyder", new[] { district })));

            Assert.Contains(Ok(await Location.Countries()), c => c.Name == "Utopia");
            Assert.Equal("Amaurot", Assert.Single(Ok(await Location.Cities("Utopia"))).Name);
            Assert.Equal(9, Assert.Single(Ok(await Location.Counties("Utopia", "Amaurot"))).Population);
            Assert.Equal("Old Town", Assert.Single(Ok(await Location.Districts("Utopia", "Amaurot", "Anyder"))).Name);
            // Listing districts of an unknown county gives an empty list, not a failed call.
            Assert.Empty(Ok(await Location.Districts("Utopia", "Amaurot", "Elsewhere")));

            // Removal runs from the innermost level outwards. After each step the test checks that
            // the level below is now empty.
            Assert.True(Ok(await Location.DeleteDistrict("Utopia", "Amaurot", "Anyder", "Old Town")));
            Assert.Empty(Ok(await Location.Districts("Utopia", "Amaurot", "Anyder")));
            Assert.True(Ok(await Location.DeleteCounty("Utopia", "Amaurot", "Anyder")));
            Assert.Empty(Ok(await Location.Counties("Utopia", "Amaurot")));
            Assert.True(Ok(await Location.DeleteCity("Utopia", "Amaurot")));
            Assert.Empty(Ok(await Location.Cities("Utopia")));
            Assert.True(Ok(await Location.DeleteCountry("Utopia")));
            Assert.DoesNotContain(Ok(await Location.Countries()), c => c.Name == "Utopia");
            // Deleting a country a second time answers NotFound instead of success.
            Assert.Equal(HttpStatusCode.NotFound, (await Location.DeleteCountry("Utopia")).StatusCode);
        }

        [Fact]
        public async Task MemberTypesOccupationsAndMessages()
        {
            var type = Ok(await MemberType.Create(new Models.MemberType { Name = "Gold" }));
            Assert.Contains(Ok(await MemberType.GetList()), t => t.Name == "Gold");
            type.Name = "Platinum";
            await MemberType.Update("Gold", type);
            Assert.Equal("PUT /api/membertype/?originalName=Gold", api.Server.LastRequest);
            Assert.True(Ok(await MemberType.Delete("Gold")));
            Assert.DoesNotContain(Ok(await MemberType.GetList()), t => t.Name == "Gold");

            Ok(await Occupation.Create(new[] { new Models.Occupation { Name = "Teacher" } }));
            Assert.Contains(Ok(await Occupation.GetList()), o => o.Name == "Teacher");
            await Occupation.Update("Teacher", new Models.Occupation { Name = "Lecturer" });
            Assert.Equal("PUT /api/occupation/?originalName=Teacher", api.Server.LastRequest);
            Assert.True(Ok(await Occupation.Delete("Teacher")));
            Assert.DoesNotContain(Ok(await Occupation.GetList()), o => o.Name == "Teacher");
            // The report call only reports that the request succeeded. The request line shows the
            // recipients travel URL-encoded, so '@' becomes %40.
            Assert.True(Ok(await Occupation.OccupationExcelReport("a@b.c")));
            Assert.Equal("GET /api/occupation/occupationexcellist/?recipients=a%40b.c", api.Server.LastRequest);

            var message = Ok(await Message.Create(new Models.Message { Title = "Closed", Content = "Sunday" }));
            Assert.True(message.Id > 0);
            message.Content = "Monday";
            Assert.True(Ok(await Message.Update(message)));
            Assert.Equal("Monday", Assert.Single(Ok(await Message.GetList()), m => m.Id == message.Id).Content);
            Assert.True(Ok(await Message.Delete(message.Id)));
            Assert.DoesNotContain(Ok(await Message.GetList()), m => m.Id == message.Id);
        }

        [Fact]
        public async Task TagsFieldSettingsEmailProvidersRejectReasonsAndCatchmentLocations()
        {
            // The tag's Id is chosen by the caller, not by the server, and later update and delete
            // calls use it.
            var tag = Ok(await Tag.Create(new Models.Tag { Id = Guid.NewGuid(), Name = "Vip", ToShop = true }));
            tag.Name = "VIP";
            Assert.True(Ok(await Tag.Update(tag)));
            Assert.Equal("VIP", Assert.Single(Ok(await Tag.GetList()), t => t.Id == tag.Id).Name);
            Assert.True(Ok(await Tag.Delete(tag.Id)));
            Assert.DoesNotContain(Ok(await Tag.GetList()), t => t.Id == tag.Id);

            await FieldSetting.Update(new Models.FieldSetting { Name = "Default" });
            // The field setting update is a PUT of the whole record with no key in the path or
            // query.
            Assert.Equal("PUT /api/fieldSetting/", api.Server.LastRequest);

            api.Server.Seed("EmailProvider", new Models.EmailProvider { Id = 7001 });
            Assert.Contains(Ok(await EmailProvider.GetList()), p => p.Id == 7001);
            Assert.True(Ok(await EmailProvider.Test(7001, "a@b.c")));
            // The provider id goes in the path and the test recipients go URL-encoded in the
            // query.
            Assert.Equal("POST /api/EmailProvider/7001/?testRecipients=a%40b.c", api.Server.LastRequest);

            api.Server.Seed("PendingReceipt/RejectReason", new Models.PendingReceiptRejectReason { RejectReason = "Torn" });
            Assert.Contains(Ok(await PendingReceipt.GetRejectReasonList()), r => r.RejectReason == "Torn");
            // The old reason name doesn't appear in the request line; the call goes to a fixed
            // Update path.
            await PendingReceipt.UpdateReceiptRejectReason("Torn", new Models.PendingReceiptRejectReason { RejectReason = "Torn apart" });
            Assert.Equal("PUT /api/pendingReceiptRejectReason/Update/", api.Server.LastRequest);

            api.Server.Seed("CatchmentAreaLocation", new Models.CatchmentAreaLocation { CatchmentAreaId = 7002, CountyName = "Anyder" });
            Assert.Contains(Ok(await CatchmentAreaLocation.GetList("County")), l => l.CatchmentAreaId == 7002);
            // The catchment type is sent as a query value, not as part of the path.
            Assert.Equal("GET /api/CatchmentAreaLocation/?catchmentType=County", api.Server.LastRequest);
        }

        [Fact]
        public async Task UserMallsPasswordsAndDevices()
        {
            var userId = Guid.NewGuid();
            var link = new Models.UserMall { Id = Guid.NewGuid(), UserId = userId, MallCode = "M3", MallName = "Third" };
            // The user's malls are read from a path built from the user id.
            api.Server.Seed($"user/{userId}/malls", link);
            Assert.Equal("Third", Assert.Single(Ok(await User.GetMalls(userId))).MallName);

            // DeleteUserMall addresses the link by its own Id, not by the user's, so the link is
            // seeded a second time under that path.
            api.Server.Seed($"user/{link.Id}/usermall", link);
            Assert.True(Ok(await User.DeleteUserMall(link.Id)));
            // A second delete of the same link answers NotFound.
            Assert.Equal(HttpStatusCode.NotFound, (await User.DeleteUserMall(link.Id)).StatusCode);

            await User.ResetPassword(new Models.PasswordChangeRequest { Username = "clerk", NewPassword = "n" });
            Assert.Equal("PUT /api/user/resetpassword/", api.Server.LastRequest);

            api.Server.Seed("userpushnotification/breakmobiledevice", new { Id = userId });
            Assert.True(Ok(await UserPushNotfication.BreakMobileDevice(userId)));
            Assert.Equal(HttpStatusCode.NotFound, (await UserPushNotfication.BreakMobileDevice(userId)).StatusCode);
        }

        [Fact]
        public async Task SectorListsShopSectorsImagesRevokedReceiptsAndTheShopReport()
        {
            Ok(await Sector.Create(new[] { new Models.Sector { Name = "Toys" } }));
            Assert.Contains(Ok(await Sector.GetList()), s => s.Name == "Toys");
            // A shop's sectors come from the sector endpoint filtered by shopBoardName, not from a
            // shop path.
            Assert.Contains(Ok(await Shop.GetSectors("B7")), s => s.Name == "Toys");
            Assert.Equal("GET /api/sector/?shopBoardName=B7", api.Server.LastRequest);
            await Sector.SetMaxNumberOfReceiptsInADayBySector("Toys", 3);
            // The PATCH carries both the sector name and the daily maximum in the query.
            Assert.Equal("PATCH /api/sector/?sector=Toys&numberOfMaxReceipt=3", api.Server.LastRequest);
            Assert.True(Ok(await Sector.Delete("Toys")));

            api.Server.Seed("ShopImage/list/B7", new Models.ShopImage { ShopBoardName = "B7", Title = "Front" });
            Assert.Equal("Front", Assert.Single(Ok(await ShopImage.GetList("B7"))).Title);

            // The revoked list is the receipt list filtered by isActive=false. The seeded receipt
            // is inactive so that it matches.
            api.Server.Seed("receipt", new { BoardName = "B7", IsActive = false, Number = "R-7", Amount = 12m });
            Assert.Contains(Ok(await Receipt.GetRevokedReceiptListWithBoardName("B7")), r => r.Number == "R-7");
            Assert.Equal("GET /api/receipt/?boardName=B7&isActive=false", api.Server.LastRequest);

            Assert.True(Ok(await Report.ShopExcelReport("a@b.c")));
            Assert.Equal("GET /api/report/shopexcellist/?recipients=a%40b.c", api.Server.LastRequest);
        }

        [Fact]
        public async Task ShopDeletedByItsBoardName()
        {
            Ok(await Shop.Create(new[] { new Models.Shop { BoardName = "B9" } }));
            Assert.True(Ok(await Shop.Delete("B9")));
            // A shop is deleted by its board name, sent as the "id" query value.
            Assert.Equal("DELETE /api/shop/?id=B9", api.Server.LastRequest);
            Assert.Equal(HttpStatusCode.NotFound, (await Shop.Get("B9")).StatusCode);
        }
    }
}
