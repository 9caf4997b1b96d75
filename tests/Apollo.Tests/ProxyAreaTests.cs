/*
 * Runs every proxy area through its calls against the fixture's server, most tests following one
 * path: create, read back, update with the whole entity, update named fields with a dictionary,
 * then delete and confirm the entity is gone. The values the tests use come out of each call's
 * result through Ok from ApiFixture, and Gone checks that a read after a delete answers NotFound.
 * Some areas key their entities by name, board name, mobile phone or Guid key instead of a numeric
 * id, and their tests use those keys throughout.
 */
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
    /// Each area of the proxy that the screens call, through the same calls: created, read back,
    /// changed and removed where the area offers it. Campaign ids differ per test so lists
    /// filtered by campaign hold only what the test made.
    /// </summary>
    [Collection("Api")]
    public class ProxyAreaTests
    {
        /// <summary>
        /// xUnit passes in the fixture of the "Api" collection; the tests use its Server to seed
        /// data and to read the last request sent.
        /// </summary>
        private readonly ApiFixture api;

        public ProxyAreaTests(ApiFixture api) => this.api = api;

        /// <summary>
        /// Awaits the read and asserts only its status code, since a removed entity has no result
        /// to unwrap.
        /// </summary>
        private static async Task Gone<T>(Task<ApiResult<T>> read) => Assert.Equal(HttpStatusCode.NotFound, (await read).StatusCode);

        [Fact]
        public async Task CampaignWithItsShopsCodesAndImages()
        {
            // The server assigns the id, so a positive Id shows the created campaign came back
            // from the server and not as the object sent.
            var campaign = Ok(await Campaign.Create(new Models.Campaign { Name = "Spring", IsActive = true }));
            Assert.True(campaign.Id > 0);
            Assert.Equal("Spring", Ok(await Campaign.GetById(campaign.Id)).Name);
            // An active campaign is listed under OnlyActives and not under OnlyPassives, which
            // checks both sides of the filter.
            Assert.Contains(Ok(await Campaign.GetList(ActivenessFilter.OnlyActives)), c => c.Id == campaign.Id);
            Assert.DoesNotContain(Ok(await Campaign.GetList(ActivenessFilter.OnlyPassives)), c => c.Id == campaign.Id);

            campaign.Name = "Summer";
            Assert.True(Ok(await Campaign.Update(campaign)));
            // The dictionary update changes only PointCost; the read that follows shows the
            // earlier whole-object rename was kept alongside it.
            Assert.True(Ok(await Campaign.Update(campaign.Id, new Dictionary<string, object> { ["PointCost"] = 25m })));
            var read = Ok(await Campaign.GetById(campaign.Id));
            Assert.Equal(("Summer", 25m), (read.Name, read.PointCost));

            var shop = new Models.CampaignIncludedShop { CampaignId = campaign.Id, ShopBoardName = "B1" };
            // Included shops are created for a campaign and a transaction type together, and the
            // list read back for the campaign holds only this shop.
            Assert.True(Ok(await CampaignIncludedShop.Create(campaign.Id, Models.TransactionType.Normal, new[] { shop })));
            Assert.Equal("B1", Assert.Single(Ok(await CampaignIncludedShop.GetList(campaign.Id))).ShopBoardName);

            // Creating codes returns the code strings, checked here in the order they were given.
            Assert.Equal(new[] { "C1", "C2" }, Ok(await CampaignCode.Create(campaign.Id, new List<string> { "C1", "C2" })));

            var image = Ok(await CampaignImage.Create(new Models.CampaignImage { CampaignId = campaign.Id, VisualId = 7, Title = "Banner" }));
            image.Title = "Poster";
            Assert.True(Ok(await CampaignImage.Update(image)));
            // VisualId is changed by name after the Title change, and the read that follows shows
            // both.
            Assert.True(Ok(await CampaignImage.Update(image.Id, new Dictionary<string, object> { ["VisualId"] = 8 })));
            var readImage = Ok(await CampaignImage.Get(image.Id));
            Assert.Equal(("Poster", 8), (readImage.Title, readImage.VisualId));
            Assert.True(Ok(await CampaignImage.Delete(image.Id)));
            await Gone(CampaignImage.Get(image.Id));

            Assert.True(Ok(await Campaign.Delete(campaign.Id)));
            await Gone(Campaign.GetById(campaign.Id));
        }

        [Fact]
        public async Task GiftWithItsSerialNumbersStockAndHours()
        {
            // Gift.Create takes an array and returns a list, so Assert.Single picks out the one
            // gift made for campaign 900.
            var gift = Assert.Single(Ok(await Gift.Create(new[] { new Models.Gift { CampaignId = 900, Name = "Mug", StockCount = 10, IsActive = true } })));
            Assert.True(gift.Id > 0);
            Assert.Equal(10, Assert.Single(Ok(await Gift.GetListWithStock(900, ActivenessFilter.OnlyActives))).StockCount);

            gift.Name = "Cup";
            Assert.True(Ok(await Gift.Update(gift)));
            // StockCount goes from 10 to 4 by name after the rename, and the read that follows
            // shows both changes.
            Assert.True(Ok(await Gift.Update(gift.Id, new Dictionary<string, object> { ["StockCount"] = 4 })));
            var read = Assert.Single(Ok(await Gift.GetListByCampaignId(900)));
            Assert.Equal(("Cup", 4), (read.Name, read.StockCount));

            Assert.Equal(new[] { "S1" }, Ok(await GiftCustomSerialNumber.Create(gift.Id, new List<string> { "S1" })));

            // An hourly entry carries a Date and a Time of day; the list read back for the gift is
            // checked on Time.
            var hour = new Models.GiftHourlyActive { Date = new DateTime(2024, 1, 2), Time = TimeSpan.FromHours(10) };
            Assert.True(Ok(await GiftHourlyActive.Create(gift.Id, new[] { hour })));
            Assert.Equal(TimeSpan.FromHours(10), Assert.Single(Ok(await GiftHourlyActive.GetList(gift.Id))).Time);
            Assert.True(Ok(await GiftHourlyActive.Delete(gift.Id)));
            // Read through Result rather than Ok, with null taken as empty, so the check passes
            // whether the emptied list comes back null or with no items.
            Assert.Empty((await GiftHourlyActive.GetList(gift.Id)).Result ?? Enumerable.Empty<Models.GiftHourlyActive>());

            Assert.True(Ok(await Gift.Delete(gift.Id)));
            await Gone(Gift.Get(gift.Id));
        }

        [Fact]
        public async Task GiftAndPointQuotas()
        {
            // Gift quotas and point quotas both use campaign 901, whose lists hold only what this
            // test made.
            var quota = Ok(await QuotaGift.Create(new Models.QuotaGift { CampaignId = 901, Name = "Daily", Quota = 5 }));
            Assert.Equal("Daily", Assert.Single(Ok(await QuotaGift.GetList(901))).Name);
            quota.Quota = 6;
            Assert.True(Ok(await QuotaGift.Update(quota)));
            Assert.Equal(6, Ok(await QuotaGift.Get(quota.Id)).Quota);
            Assert.True(Ok(await QuotaGift.Delete(quota.Id)));
            await Gone(QuotaGift.Get(quota.Id));

            var point = Ok(await PointQuota.Create(new Models.PointQuota { CampaignId = 901, Name = "Weekend", Value = 100 }));
            Assert.Equal(100, Assert.Single(Ok(await PointQuota.GetList(901))).Value);
            point.Name = "Weekday";
            Assert.True(Ok(await PointQuota.Update(point)));
            Assert.Equal("Weekday", Ok(await PointQuota.Get(point.Id)).Name);
            var shop = new Models.PointQuotaIncludedShop { PointQuotaId = point.Id, ShopBoardName = "B1" };
            Assert.True(Ok(await PointQuotaIncludedShop.Create(point.Id, Models.TransactionType.QrCode, new[] { shop })));
            Assert.Equal("B1", Assert.Single(Ok(await PointQuotaIncludedShop.GetList(point.Id))).ShopBoardName);
            // DeleteAll removes every point quota of campaign 901 in one call, which the empty
            // list that follows confirms.
            Assert.True(Ok(await PointQuota.DeleteAll(901)));
            Assert.Empty(Ok(await PointQuota.GetList(901)));
        }

        [Fact]
        public async Task MultipliersAndExtraPoints()
        {
            var multiplier = Ok(await Multiplier.Create(new Models.Multiplier { CampaignId = 902, Name = "Double", Value = 2 }));
            multiplier.Value = 3;
            Assert.True(Ok(await Multiplier.Update(multiplier)));
            var read = Ok(await Multiplier.Get(multiplier.Id));
            // Name stays as created while Value shows the update from 2 to 3.
            Assert.Equal(("Double", 3m), (read.Name, read.Value));
            var shop = new Models.MultiplierIncludedShop { MultiplierId = multiplier.Id, ShopBoardName = "B1" };
            Assert.True(Ok(await MultiplierIncludedShop.Create(multiplier.Id, Models.TransactionType.Normal, new[] { shop })));
            Assert.Equal("B1", Assert.Single(Ok(await MultiplierIncludedShop.GetList(multiplier.Id))).ShopBoardName);
            // All multipliers of campaign 902 go in one call, and the extra points that follow use
            // the same campaign.
            Assert.True(Ok(await Multiplier.DeleteAll(902)));
            Assert.Empty(Ok(await Multiplier.GetList(902)));

            var extra = Ok(await ExtraPoint.Create(new Models.ExtraPoint { CampaignId = 902, Name = "Bonus", Points = 50 }));
            Assert.Equal("Bonus", Assert.Single(Ok(await ExtraPoint.GetList(902))).Name);
            extra.Points = 75;
            Assert.True(Ok(await ExtraPoint.Update(extra)));
            Assert.Equal(75, Ok(await ExtraPoint.Get(extra.Id)).Points);
            var extraShop = new Models.ExtraPointIncludedShop { ExtraPointId = extra.Id, ShopBoardName = "B2" };
            // Unlike the other included-shop calls, this one takes no transaction type.
            Assert.True(Ok(await ExtraPointIncludedShop.Create(extra.Id, new[] { extraShop })));
            Assert.Equal("B2", Assert.Single(Ok(await ExtraPointIncludedShop.GetList(extra.Id))).ShopBoardName);
            Assert.True(Ok(await ExtraPoint.Delete(extra.Id)));
            await Gone(ExtraPoint.Get(extra.Id));
        }

        [Fact]
        public async Task SectorsAndShopsByName()
        {
            // Sectors are keyed by name: Update takes the current name and an entity carrying the
            // new name, and afterwards the sector is reached only by the new name.
            var sector = Assert.Single(Ok(await Sector.Create(new[] { new Models.Sector { Name = "Food", Description = "F" } })));
            Assert.Equal("F", Ok(await Sector.Get("Food")).Description);
            sector.Name = "Food & Drink";
            Assert.True(Ok(await Sector.Update("Food", sector)));
            Assert.True(Ok(await Sector.Update("Food & Drink", new Dictionary<string, dynamic> { ["Description"] = "FD" })));
            Assert.Equal("FD", Ok(await Sector.Get("Food & Drink")).Description);
            var included = new Models.SectorIncludedShop { SectorName = "Food & Drink", ShopBoardName = "B1" };
            Assert.True(Ok(await SectorIncludedShop.Create("Food & Drink", new[] { included })));
            Assert.Equal("B1", Assert.Single(Ok(await SectorIncludedShop.GetList("Food & Drink"))).ShopBoardName);
            Assert.True(Ok(await Sector.Delete("Food & Drink")));
            await Gone(Sector.Get("Food & Drink"));

            // Shops are keyed by board name rather than by an id.
            var shop = Assert.Single(Ok(await Shop.Create(new[] { new Models.Shop { BoardName = "B1", CompanyName = "Acme", IsActive = true } })));
            Assert.Equal("Acme", Ok(await Shop.Get("B1")).CompanyName);
            Assert.Contains(Ok(await Shop.GetList(ActivenessFilter.OnlyActives)), s => s.BoardName == "B1");
            shop.CompanyName = "Acme Ltd";
            Assert.True(Ok(await Shop.Update("B1", shop)));
            // Setting IsActive to false by name takes the shop out of the OnlyActives list checked
            // below.
            Assert.True(Ok(await Shop.Update("B1", new Dictionary<string, dynamic> { ["IsActive"] = false })));
            var read = Ok(await Shop.Get("B1"));
            Assert.Equal(("Acme Ltd", false), (read.CompanyName, read.IsActive));
            Assert.DoesNotContain(Ok(await Shop.GetList(ActivenessFilter.OnlyActives)), s => s.BoardName == "B1");

            var image = Ok(await ShopImage.Create(new Models.ShopImage { ShopBoardName = "B1", Title = "Front" }));
            image.Title = "Entrance";
            Assert.True(Ok(await ShopImage.Update(image)));
            // The shop image is changed twice, once whole and once by field, and the read that
            // follows shows both.
            Assert.True(Ok(await ShopImage.Update(image.Id, new Dictionary<string, dynamic> { ["VisualId"] = 9 })));
            var readImage = Ok(await ShopImage.Get(image.Id));
            Assert.Equal(("Entrance", 9), (readImage.Title, readImage.VisualId));
            Assert.True(Ok(await ShopImage.Delete(image.Id)));
            await Gone(ShopImage.Get(image.Id));
        }

        [Fact]
        public async Task MemberWithChildrenAndReceipts()
        {
            var child = new Models.MemberChild { Name = "Kid", BirthDate = new DateTime(2015, 3, 4) };
            // A member is created with a child nested in it and gets a Guid id from the server.
            var member = Ok(await Member.Create(new Models.Member { MobilePhone = "5550001", Name = "Ada", MemberChildren = new List<Models.MemberChild> { child } }));
            Assert.NotEqual(Guid.Empty, member.Id);
            var read = Ok(await Member.GetByMobilePhone("5550001"));
            Assert.Equal(("Ada", "Kid"), (read.Name, Assert.Single(read.MemberChildren).Name));

            read.Surname = "Lovelace";
            // A child added to the read object is saved by the whole-object update, so the member
            // has two children afterwards.
            read.MemberChildren.Add(new Models.MemberChild { Name = "Second" });
            // Member updates are checked on their success status rather than unwrapped through Ok.
            Assert.True((await Member.Update("5550001", read)).IsSuccessStatusCode);
            Assert.True((await Member.Update("5550001", new Dictionary<string, dynamic> { ["Name"] = "Augusta" })).IsSuccessStatusCode);
            read = Ok(await Member.GetByMobilePhone("5550001"));
            Assert.Equal(("Augusta", "Lovelace", 2), (read.Name, read.Surname, read.MemberChildren.Count));
            Assert.True(Ok(await Member.IsExists("5550001")));
            // An unknown mobile phone number gives a false Result.
            Assert.False((await Member.IsExists("5559999")).Result);

            var receipt = new Models.Receipt { MobilePhone = "5550001", ShopBoardName = "B7", Number = "R-1", Amount = 120m };
            // Receipt.Create returns only a flag, so the receipt with its id is found afterwards
            // in the board-name list by its number.
            Assert.True(Ok(await Receipt.Create(new[] { receipt })));
            receipt = Assert.Single(Ok(await Receipt.GetActiveReceiptListWithBoardName("B7")), r => r.Number == "R-1");
            Assert.True(Ok(await Receipt.Update(receipt.Id, new Dictionary<string, object> { ["Amount"] = 150m })));
            // Receipts are read by their id passed as a string.
            receipt = Ok(await Receipt.Get(receipt.Id.ToString()));
            Assert.Equal(150m, receipt.Amount);
            receipt.Number = "R-2";
            Assert.True(Ok(await Receipt.Update(receipt)));
            Assert.Equal("R-2", Ok(await Receipt.Get(receipt.Id.ToString())).Number);
        }

        [Fact]
        public async Task PendingReceiptsAndRejectReasons()
        {
            // The pending receipt is placed on the fixture's server with Seed rather than through
            // a proxy call, and is found in the list by its number.
            api.Server.Seed("PendingReceipt", new Models.PendingReceipt { MobilePhone = "5550002", Number = "P-1", Amount = 40m });
            var pending = Assert.Single(Ok(await PendingReceipt.GetList()), p => p.Number == "P-1");
            Assert.Equal(40m, Ok(await PendingReceipt.GetById(pending.Id)).Amount);
            Assert.True(Ok(await PendingReceipt.Unlock(pending.Id)));
            // A receipt can be rejected more than once; the second call passes true as its last
            // argument.
            Assert.True(Ok(await PendingReceipt.Reject(pending.Id, "Blurry", "Photo unreadable")));
            Assert.True(Ok(await PendingReceipt.Reject(pending.Id, "Blurry", "Receipt #2 unreadable", true)));
            // That true argument shows up as an andDelete query part at the end of the request.
            Assert.EndsWith("&andDelete=True", api.Server.LastRequest);
            // Approve takes the whole pending receipt, not its id, and is checked on its success
            // status.
            Assert.True((await PendingReceipt.Approve(pending)).IsSuccessStatusCode);

            var reasons = Ok(await PendingReceipt.CreateReceiptRejectReason(new[] { new Models.PendingReceiptRejectReason { RejectReason = "Blurry" } }));
            Assert.Equal("Blurry", Assert.Single(reasons).RejectReason);
        }

        [Fact]
        public async Task CouponRevokes()
        {
            // A revoke carries a nested coupon, whose number is read back with it.
            var revoke = Ok(await CouponRevoke.Create(new Models.CouponRevoke { Description = "Lost", Coupon = new Models.Coupon { CouponNumber = 12, GiftId = 3 } }));
            var read = Ok(await CouponRevoke.Get(revoke.Id));
            Assert.Equal(("Lost", 12), (read.Description, read.Coupon.CouponNumber));
            Assert.Contains(Ok(await CouponRevoke.GetList()), r => r.Id == revoke.Id);
            // Withdrawing for this mobile phone returns an empty list here.
            Assert.Empty(Ok(await Coupon.Withdraw("5550001", 1, "none")));
        }

        [Fact]
        public async Task ContentTypesCategoriesAndPages()
        {
            var type = Ok(await ContentType.Create(new Models.ContentType { Name = "News" }));
            type.Description = "Mall news";
            // Content types are updated by name but read back by id.
            Assert.True(Ok(await ContentType.Update("News", type)));
            Assert.Equal("Mall news", Ok(await ContentType.Get(type.Id)).Description);

            var category = Ok(await ContentCategory.Create(new Models.ContentCategory { ContentTypeId = type.Id, Name = "Local" }));
            Assert.Equal("Local", Assert.Single(Ok(await ContentCategory.GetList(type.Id))).Name);
            category.Description = "Nearby";
            Assert.True(Ok(await ContentCategory.Update("Local", category)));
            Assert.Equal("Nearby", Ok(await ContentCategory.Get(category.Id)).Description);

            var page = Ok(await ContentPage.Create(new Models.ContentPage { ContentTypeId = type.Id, ContentCategoryId = category.Id, Title = "Opening", IsActive = true }));
            // With true as its second argument, the page list shows only active pages, which is
            // why it is empty once IsActive is set to false below.
            Assert.Equal("Opening", Assert.Single(Ok(await ContentPage.GetListByCategory(category.Id, true))).Title);
            page.Title = "Grand opening";
            Assert.True(Ok(await ContentPage.Update(page)));
            Assert.True(Ok(await ContentPage.Update(page.Id, new Dictionary<string, object> { ["IsActive"] = false })));
            var read = Ok(await ContentPage.Get(page.Id));
            Assert.Equal(("Grand opening", false), (read.Title, read.IsActive));
            Assert.Empty(Ok(await ContentPage.GetListByCategory(category.Id, true)));

            var image = Ok(await ContentPageImage.Create(new Models.ContentPageImage { ContentPageId = page.Id, Title = "Hero" }));
            image.Title = "Cover";
            Assert.True(Ok(await ContentPageImage.Update(image)));
            Assert.Equal("Cover", Assert.Single(Ok(await ContentPageImage.GetList(page.Id))).Title);
            Assert.True(Ok(await ContentPageImage.Delete(image.Id)));
            await Gone(ContentPageImage.Get(image.Id));
            // Pages take their included shops as a plain array of board names.
            Assert.True(Ok(await ContentPageIncludedShop.Create(page.Id, new[] { "B1" })));

            // Page, category and type are removed in that order, each checked as gone before the
            // next.
            Assert.True(Ok(await ContentPage.Delete(page.Id)));
            await Gone(ContentPage.Get(page.Id));
            Assert.True(Ok(await ContentCategory.Delete(category.Id)));
            await Gone(ContentCategory.Get(category.Id));
            Assert.True(Ok(await ContentType.Delete(type.Id)));
            await Gone(ContentType.Get(type.Id));
        }

        [Fact]
        public async Task SurveysWithQuestionsOptionsAndWaitingImages()
        {
            var survey = Ok(await Survey.Create(new Models.Survey { Title = "Visit", IsActive = true }));
            Assert.Contains(Ok(await Survey.GetSurveyList(ActivenessFilter.OnlyActives)), s => s.Id == survey.Id);
            survey.Title = "Visit survey";
            Assert.True(Ok(await Survey.Update(survey)));
            // Turning the survey inactive by name takes it out of the OnlyActives list.
            Assert.True(Ok(await Survey.Update(survey.Id, new Dictionary<string, dynamic> { ["IsActive"] = false })));
            var read = Ok(await Survey.Get(survey.Id));
            Assert.Equal(("Visit survey", false), (read.Title, read.IsActive));
            Assert.DoesNotContain(Ok(await Survey.GetSurveyList(ActivenessFilter.OnlyActives)), s => s.Id == survey.Id);

            // Questions are sent as an array through one call that both creates and updates.
            Assert.True(Ok(await SurveyQuestion.CreateAndUpdate(new[] { new Models.SurveyQuestion { SurveyId = survey.Id, Title = "How often?" } })));
            Assert.True(Ok(await SurveyOption.Create(new[] { new Models.SurveyOption { QuestionId = 1, Title = "Weekly" } })));

            // Waiting images are keyed by a Guid assigned on creation.
            var image = Ok(await SurveyWaitingImage.Create(new Models.SurveyWaitingImage { VisualId = 3 }));
            Assert.NotEqual(Guid.Empty, image.Id);
            Assert.Contains(Ok(await SurveyWaitingImage.GetList()), i => i.Id == image.Id);
            Assert.True(Ok(await SurveyWaitingImage.Delete(image.Id)));
            Assert.DoesNotContain(Ok(await SurveyWaitingImage.GetList()), i => i.Id == image.Id);
        }

        [Fact]
        public async Task GamesAndTheirVariables()
        {
            var game = Ok(await Game.Create(new Models.Game { Name = "Wheel" }));
            Assert.Contains(Ok(await Game.GetList()), g => g.Id == game.Id);
            game.Name = "Spin";
            Assert.True(Ok(await Game.Update(game)));
            Assert.Equal("Spin", Ok(await Game.Get(game.Id)).Name);

            // A game variable keeps its default value as a string.
            var variable = Ok(await GameVariable.Create(new Models.GameVariable { GameId = game.Id, Name = "Slices", DefaultValue = "8" }));
            Assert.Equal("8", Assert.Single(Ok(await GameVariable.GetList(game.Id))).DefaultValue);
            variable.DefaultValue = "12";
            Assert.True(Ok(await GameVariable.Update(variable)));
            Assert.Equal("12", Ok(await GameVariable.Get(variable.Id)).DefaultValue);

            Assert.True(Ok(await Game.Delete(game.Id)));
            await Gone(Game.Get(game.Id));
        }

        [Fact]
        public async Task ReportMailNewsAndItsMalls()
        {
            var news = Ok(await ReportMailNews.Create(new Models.ReportMailNews { Name = "Weekly", Message = "Hi" }));
            news.Message = "Hello";
            Assert.True(Ok(await ReportMailNews.Update(news)));
            Assert.Equal("Hello", Ok(await ReportMailNews.Get(news.Id)).Message);
            Assert.Contains(Ok(await ReportMailNews.GetList()), n => n.Id == news.Id);

            var mall = new Models.ReportMailNewsIncludedMall { ReportMailNewsId = news.Id, MallCode = "M2" };
            Assert.True(Ok(await ReportMailNewsIncludedMall.Create(news.Id, new[] { mall })));
            // Creating included malls returns only a flag, so the mall's id is taken from the list
            // read back for the news.
            mall = Assert.Single(Ok(await ReportMailNewsIncludedMall.GetList(news.Id)));
            Assert.Equal("M2", Ok(await ReportMailNewsIncludedMall.Get(mall.Id)).MallCode);
            Assert.True(Ok(await ReportMailNewsIncludedMall.Delete(mall.Id)));
            await Gone(ReportMailNewsIncludedMall.Get(mall.Id));

            Assert.True(Ok(await ReportMailNews.Delete(news.Id)));
            await Gone(ReportMailNews.Get(news.Id));
        }

        [Fact]
        public async Task UsersAndTheirMalls()
        {
            // User.Create returns only a flag, so the user and its id are found afterwards by
            // username.
            Assert.True(Ok(await User.Create(new[] { new Models.User { Username = "clerk", Name = "Cy" } })));
            var user = Assert.Single(Ok(await User.GetList()), u => u.Username == "clerk");
            Assert.NotEqual(Guid.Empty, user.Id);
            user.Surname = "Clerk";
            // Users are updated as an array, and the change is read back through the list.
            Assert.True(Ok(await User.Update(new[] { user })));
            Assert.Equal("Clerk", Assert.Single(Ok(await User.GetList()), u => u.Username == "clerk").Surname);
            Assert.True(Ok(await User.CreateUserMall(new Models.UserMall { UserId = user.Id, MallCode = "M2" })));
        }

        [Fact]
        public async Task FieldSettings()
        {
            // The created setting is not used; field settings are found and deleted by name.
            Ok(await FieldSetting.Create(new Models.FieldSetting { Name = "Short form" }));
            Assert.Contains(Ok(await FieldSetting.GetList()), f => f.Name == "Short form");
            Assert.True(Ok(await FieldSetting.Delete("Short form")));
            Assert.DoesNotContain(Ok(await FieldSetting.GetList()), f => f.Name == "Short form");
        }

        [Fact]
        public async Task SmsAndPushTemplates()
        {
            var sms = Ok(await SmsTriggerTemplate.Create(new Models.SmsTriggerTemplate { TemplateContent = "Hi", IsActive = true }));
            // GetList(true) lists the active SMS template, while the inactive push template below
            // is left out of its own GetList(true).
            Assert.Contains(Ok(await SmsTriggerTemplate.GetList(true)), t => t.Id == sms.Id);
            sms.TemplateContent = "Hello";
            Assert.True(Ok(await SmsTriggerTemplate.Update(sms)));
            Assert.Equal("Hello", Ok(await SmsTriggerTemplate.Get(sms.Id)).TemplateContent);
            Assert.True(Ok(await SmsTriggerTemplate.Delete(sms.Id)));
            await Gone(SmsTriggerTemplate.Get(sms.Id));

            var push = Ok(await PushNotificationTriggerTemplate.Create(new Models.PushNotificationTriggerTemplate { TitleContent = "New", IsActive = false }));
            Assert.DoesNotContain(Ok(await PushNotificationTriggerTemplate.GetList(true)), t => t.Id == push.Id);
            push.TitleContent = "News";
            Assert.True(Ok(await PushNotificationTriggerTemplate.Update(push)));
            Assert.Equal("News", Ok(await PushNotificationTriggerTemplate.Get(push.Id)).TitleContent);
            Assert.True(Ok(await PushNotificationTriggerTemplate.Delete(push.Id)));
            await Gone(PushNotificationTriggerTemplate.Get(push.Id));
        }

        [Fact]
        public async Task CatchmentAreas()
        {
            Assert.True(Ok(await CatchmentArea.Create(new[] { new Models.CatchmentArea { Name = "North", CatchmentType = "City" } })));
            // Catchment areas are created in a batch that returns only a flag, so the area is
            // found by name before it is changed.
            var area = Assert.Single(Ok(await CatchmentArea.GetList()), a => a.Name == "North");
            area.Name = "North side";
            Assert.True(Ok(await CatchmentArea.Update(area)));
            Assert.Equal("North side", Ok(await CatchmentArea.Get(area.Id)).Name);
            var location = new Models.CatchmentAreaLocation { CatchmentAreaId = area.Id, CityName = "Ankara" };
            Assert.True(Ok(await CatchmentAreaLocation.Create(area.Id, new[] { location })));
            Assert.True(Ok(await CatchmentArea.Delete(area.Id)));
            await Gone(CatchmentArea.Get(area.Id));
        }

        [Fact]
        public async Task TroyTerminals()
        {
            var terminals = new[] { new Models.TroyTerminal { TerminalNumber = "T1" }, new Models.TroyTerminal { TerminalNumber = "T2" } };
            Assert.True(Ok(await TroyTerminal.Create(terminals)));
            var stored = Ok(await TroyTerminal.GetList());
            // The list comes back in the order the terminals were created, so stored[0] is T1 and
            // only T2 remains after it is deleted.
            Assert.Equal(new[] { "T1", "T2" }, stored.Select(t => t.TerminalNumber));
            Assert.True(Ok(await TroyTerminal.Delete(stored[0].Id)));
            Assert.Equal("T2", Assert.Single(Ok(await TroyTerminal.GetList())).TerminalNumber);
            Assert.True(Ok(await TroyTerminal.DeleteAll()));
            Assert.Empty(Ok(await TroyTerminal.GetList()));
        }

        [Fact]
        public async Task ContainersAndTheirStorage()
        {
            var container = Ok(await Container.Create(new Models.Container { Name = "Prefs", Type = 1 }));
            // Containers are keyed by a Guid Key rather than an Id.
            Assert.NotEqual(Guid.Empty, container.Key);
            Assert.Equal("Prefs", Assert.Single(Ok(await Container.GetListByName("Prefs"))).Name);
            Assert.True(Ok(await Container.Update(container.Key, new Dictionary<string, object> { ["Name"] = "Settings" })));
            Assert.Equal("Settings", Ok(await Container.Get(container.Key)).Name);

            var storage = Ok(await Storage.Create(new Models.Storage { ContainerKey = container.Key, Key = "theme", Data = "dark" }));
            Assert.Equal("theme", storage.Key);
            Assert.True(Ok(await Storage.Update(container.Key, "theme", new Dictionary<string, dynamic> { ["Data"] = "light" })));
            Assert.True(Ok(await Storage.Delete(container.Key, "theme")));
            // Deleting a storage key that is already gone answers NotFound rather than succeeding
            // again.
            Assert.Equal(HttpStatusCode.NotFound, (await Storage.Delete(container.Key, "theme")).StatusCode);

            // A key is escaped into the path, so "?" stays part of it and does not start a query.
            Ok(await Storage.Create(new Models.Storage { ContainerKey = container.Key, Key = "theme", Data = "dark" }));
            Ok(await Storage.Create(new Models.Storage { ContainerKey = container.Key, Key = "theme?v=2", Data = "light" }));
            // The key with "?" is deleted first; "theme" can still be deleted afterwards only if
            // that first delete did not remove it.
            Assert.True(Ok(await Storage.Delete(container.Key, "theme?v=2")));
            Assert.True(Ok(await Storage.Delete(container.Key, "theme")));

            Assert.True(Ok(await Container.Delete(container.Key)));
            await Gone(Container.Get(container.Key));
        }
    }
}
