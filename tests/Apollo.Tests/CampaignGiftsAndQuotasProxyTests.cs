using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ApolloServiceProxy;
using Xunit;
using static Apollo.Tests.ApiFixture;

namespace Apollo.Tests
{
    /// <summary>
    /// The proxy calls of the campaign, gift, gift quota, point quota, multiplier and extra point
    /// screens that the other proxy tests leave out. Where the stand-in server can't serve what a
    /// call names (an action endpoint, a count under a campaign id), the request sent is checked.
    /// </summary>
    [Collection("Api")]
    public class CampaignGiftsAndQuotasProxyTests
    {
        private readonly ApiFixture api;

        public CampaignGiftsAndQuotasProxyTests(ApiFixture api) => this.api = api;

        [Fact]
        public async Task GiftImagesAndStockMovementsAreKeptPerGift()
        {
            // Gift.Create takes and returns a list; Single checks that exactly one gift came back.
            var gift = Assert.Single(Ok(await Gift.Create(new[] { new Models.Gift { CampaignId = 7701, Name = "Lamp" } })));

            var image = Ok(await GiftImage.Create(new Models.GiftImage { GiftId = gift.Id, VisualId = 4, Title = "Front" }));
            // The Id is given by the server on create.
            Assert.True(image.Id > 0);
            image.Title = "Side";
            Assert.True(Ok(await GiftImage.Update(image)));
            // Reads the image back to prove the update reached the server.
            Assert.Equal("Side", Assert.Single(Ok(await GiftImage.GetList(gift.Id))).Title);
            Assert.True(Ok(await GiftImage.Delete(image.Id)));
            Assert.Empty(Ok(await GiftImage.GetList(gift.Id)));

            Ok(await GiftStockMovement.Create(new Models.GiftStockMovement { GiftId = gift.Id, Count = 5 }));
            // Stock counts are signed: 5 and then -2 sum to 3.
            Ok(await GiftStockMovement.Create(new Models.GiftStockMovement { GiftId = gift.Id, Count = -2 }));
            var movements = Ok(await GiftStockMovement.GetListByGiftId(gift.Id)).ToList();
            Assert.Equal(3, movements.Sum(m => m.Count));
            // Movement ids are Guids and come back filled in.
            Assert.All(movements, m => Assert.NotEqual(Guid.Empty, m.Id));
        }

        [Fact]
        public async Task GiftSerialNumbersGivenCouponsAndImagesDownload()
        {
            var gift = Assert.Single(Ok(await Gift.Create(new[] { new Models.Gift { CampaignId = 7702, Name = "Pen" } })));

            // Only the request is checked here; the counts returned are not. TrimEnd lets the path
            // match with or without a trailing slash.
            await GiftCustomSerialNumber.GetCounts(gift.Id);
            Assert.Equal($"GET /api/giftcustomserialnumber/{gift.Id}/counts", api.Server.LastRequest.TrimEnd('/'));
            Assert.True(Ok(await GiftCustomSerialNumber.SendMail(gift.Id, "a@b.c")));
            Assert.StartsWith($"POST /api/giftcustomserialnumber/{gift.Id}/sendMail", api.Server.LastRequest);
            await GiftCustomSerialNumber.DeleteUnUsedCustomSerialNumber(gift.Id);
            Assert.Equal($"DELETE /api/giftcustomserialnumber/{gift.Id}/customSerialNumberList", api.Server.LastRequest.TrimEnd('/'));

            api.Server.Seed("coupon/given", new Models.Coupon { GiftId = gift.Id, CampaignId = 7702 });
            Assert.Single(Ok(await Coupon.GetGivenCoupons(giftId: gift.Id)));
            // The given coupons are filtered by gift, so gift.Id + 1 matches none.
            Assert.Empty(Ok(await Coupon.GetGivenCoupons(giftId: gift.Id + 1)));

            // Images are downloaded by campaign id (7702), not by gift id.
            Assert.True(Ok(await Gift.DownloadImages(7702, "a@b.c")));
            Assert.StartsWith("GET /api/gift/7702/action/downloadimages", api.Server.LastRequest);
            await Report.GiftToExcelReport(7702, "a@b.c");
            Assert.StartsWith("GET /api/report/GiftToExcelReport/7702", api.Server.LastRequest);
        }

        [Fact]
        public async Task GiftQuotasArePagedCountedAndTheirGiftsSent()
        {
            // The two quotas differ in Scope. GetCount's second argument goes out as scope=1.
            var quota = Ok(await QuotaGift.Create(new Models.QuotaGift { CampaignId = 7703, Name = "Daily", Scope = 1, Quota = 3 }));
            Assert.True(Ok(await QuotaGift.CreateOrUpdate(new[] { new Models.QuotaGift { CampaignId = 7703, Name = "Weekly", Scope = 0, Quota = 9 } })));

            Assert.Equal("Daily", Assert.Single(Ok(await QuotaGift.GetPagedList(7703, 1))).Name);
            await QuotaGift.GetCount(7703, 1);
            Assert.StartsWith("GET /api/quotagift/count/7703", api.Server.LastRequest);
            Assert.Contains("scope=1", api.Server.LastRequest);

            var links = new[] { new Models.GiftQuotaGift { GiftId = 11, QuotaGiftId = quota.Id } };
            // The links are posted under the quota id in the path, not one by one.
            Assert.True(Ok(await GiftQuotaGift.Update(quota.Id, links)));
            Assert.Equal($"POST /api/giftquotagift/{quota.Id}", api.Server.LastRequest.TrimEnd('/'));
        }

        [Fact]
        public async Task CampaignActionsCodesImagesAndRulesCopiedToAnotherCampaign()
        {
            var campaign = Ok(await Campaign.Create(new Models.Campaign { Name = "Autumn", IsActive = true }));
            var day = new DateTime(2024, 3, 1);
            // Resets the campaign to a window 30 days long.
            Assert.True(Ok(await Campaign.Reset(campaign.Id, day, day.AddDays(30))));
            Assert.True(Ok(await Campaign.LotteryRequest(campaign.Id, "a@b.c")));
            Assert.StartsWith($"POST /api/campaign/{campaign.Id}/action/lotteryResult", api.Server.LastRequest);
            await CampaignCode.Generate(campaign.Id, "a@b.c", 10);
            Assert.StartsWith($"POST /api/campaignCode/generate/{campaign.Id}", api.Server.LastRequest);
            // The count to generate is the last query value.
            Assert.EndsWith("numberOfCreation=10", api.Server.LastRequest);
            await CampaignImage.GetList(campaign.Id);
            Assert.Equal($"GET /api/CampaignImage/list/{campaign.Id}", api.Server.LastRequest.TrimEnd('/'));

            // Both Clone calls send the source id first and the target id second.
            Assert.True(Ok(await Multiplier.Clone(campaign.Id, campaign.Id + 1)));
            Assert.EndsWith($"oldCampaignId={campaign.Id}&newCampaignId={campaign.Id + 1}", api.Server.LastRequest);
            Assert.True(Ok(await PointQuota.Clone(campaign.Id, campaign.Id + 1)));
            Assert.EndsWith($"oldCampaignId={campaign.Id}&newCampaignId={campaign.Id + 1}", api.Server.LastRequest);
        }
    }
}
