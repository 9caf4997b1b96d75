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
    /// The proxy calls of the member search, the member sheet and its sections, the pending
    /// receipts and the Troy terminals that the other tests do not make. What the stand-in can't
    /// build from the client's own writes (lists under a member or campaign, report rows) is seeded
    /// as the server would hold it; where it can't answer the type asked for (a bare number, one
    /// object read by query values), only the request is checked.
    /// </summary>
    [Collection("Api")]
    public class InformationPendingReceiptAndTroyProxyTests
    {
        /// <summary>
        /// A fixed day, so every date sent in a query begins "2024-01-02T".
        /// </summary>
        private static readonly DateTime Day = new DateTime(2024, 1, 2);

        private readonly ApiFixture api;

        public InformationPendingReceiptAndTroyProxyTests(ApiFixture api) => this.api = api;

        [Fact]
        public async Task MemberSearchChecksPasswordsPermitsAndMessages()
        {
            // Creates the member so that the search and exists checks have data to find.
            Ok(await Member.Create(new Models.Member { MobilePhone = "5550301", Name = "Grace" }));
            Assert.Contains(Ok(await Member.Search("Grace")), m => m.MobilePhone == "5550301");
            Assert.True(Ok(await Member.IsExistsValue("5550301", "FormNumber", "77")));
            // Read without Ok, so only Result is checked, whatever the status.
            Assert.False((await Member.IsExistsValue("5550399", "FormNumber", "77")).Result);
            Assert.True(Ok(await Member.IsExistsSocial("5550301", "grace", "InstagramUsername")));

            await Batch.GetMemberDetail("5550301");
            Assert.Equal("GET /api/batch/?mobilePhone=5550301", api.Server.LastRequest);
            await Member.GetReceiptOwner("B31", "R-31", 60m, Day);
            // The amount 60m goes out as "60". StartsWith leaves the time part's format unpinned.
            Assert.StartsWith("GET /api/member/?shopBoardName=B31&number=R-31&amount=60&receiptDateTime=2024-01-02T", api.Server.LastRequest);

            await Member.ResetPassword("5550301", new Models.PasswordRequest { NewPassword = "secret" });
            Assert.Equal("PUT /api/member/5550301/resetpassword/", api.Server.LastRequest);
            // Anonymize, and the permit calls below, are checked by status and path only.
            Assert.True((await Member.Anonymize("5550301")).IsSuccessStatusCode);
            Assert.Equal("POST /api/member/5550301/Anonymize/", api.Server.LastRequest);
            Assert.True((await Member.SendDigitalPermitCode("5550301")).IsSuccessStatusCode);
            Assert.Equal("POST /api/member/5550301/digitalPermit/send/", api.Server.LastRequest);
            Assert.True((await Member.VerifyDigitalPermitCode("5550301", "1234")).IsSuccessStatusCode);
            // The verify path always carries this hsSource value; the test pins it exactly.
            Assert.Equal("POST /api/member/5550301/digitalPermit/verify/?hsSource=HS_ISLAK_IMZA", api.Server.LastRequest);

            // Unread messages are seeded under the phone and channel in the path.
            api.Server.Seed("member/5550301/newmessage/SMS", new Models.Message { Id = 31, Title = "Welcome" });
            Assert.Equal("Welcome", Assert.Single(Ok(await Member.GetUrReadedMessages("5550301", Models.ChannelType.SMS))).Title);
            Assert.NotNull(Ok(await Member.MessageIsReaded("5550301", 31, Models.ChannelType.SMS)));
            Assert.Equal("POST /api/member/5550301/message/31/SMS/", api.Server.LastRequest);

            api.Server.Seed("surveyquestion/9031", new Models.SurveyQuestion { Id = 9331, SurveyId = 9031, Title = "Why?" });
            // Only the path and the phone value are pinned for the remaining arguments.
            Assert.Equal("Why?", Assert.Single(Ok(await SurveyQuestion.GetSurveyQuestionList(9031, "5550301", null, null, true))).Title);
            Assert.StartsWith("GET /api/surveyquestion/9031/?mobilePhone=5550301&", api.Server.LastRequest);
        }

        [Fact]
        public async Task PlacesAreNarrowedByTheLevelsAbove()
        {
            api.Server.Seed("Location/Country", new Models.LocationCountry { Name = "Narnia" });
            // A city under another country makes the filter visible: Single fails if "Far" comes
            // back.
            api.Server.Seed("Location/City", new Models.LocationCity { CountryName = "Narnia", Name = "Cair" }, new Models.LocationCity { CountryName = "Elsewhere", Name = "Far" });
            api.Server.Seed("Location/County", new Models.LocationCounty { CountryName = "Narnia", CityName = "Cair", Name = "Paravel" });
            api.Server.Seed("Location/District", new Models.LocationDistrict { CountryName = "Narnia", CityName = "Cair", CountyName = "Paravel", Name = "Harbour" });

            Assert.Contains(Ok(await Location.Countries()), c => c.Name == "Narnia");
            Assert.Equal("Cair", Assert.Single(Ok(await Location.Cities("Narnia"))).Name);
            Assert.Equal("Paravel", Assert.Single(Ok(await Location.Counties("Narnia", "Cair"))).Name);
            Assert.Equal("Harbour", Assert.Single(Ok(await Location.Districts("Narnia", "Cair", "Paravel"))).Name);
        }

        [Fact]
        public async Task MemberReceiptsActiveRevokedFilteredAndRevoking()
        {
            // Both receipts belong to the same member; IsActive alone splits them into the active
            // and revoked lists.
            api.Server.Seed("receipt/5550302",
                new { Id = 3101, Number = "R-31", ShopBoardName = "B31", Amount = 60m, IsActive = true },
                new { Id = 3102, Number = "R-30", ShopBoardName = "B31", Amount = 20m, IsActive = false, RevokeDescription = "Duplicate" });
            Assert.Equal("R-31", Assert.Single(Ok(await Receipt.GetActiveReceiptListWithMobilePhone("5550302"))).Number);
            var revoked = Assert.Single(Ok(await Receipt.GetRevokedReceiptListWithMobilePhone("5550302")));
            // A revoked receipt keeps its reason.
            Assert.Equal(("R-30", "Duplicate"), (revoked.Number, revoked.RevokeDescription));

            api.Server.Seed("receipt/filtered/5550302", new { Id = 3103, Number = "R-32", ShopBoardName = "B31" });
            var shops = new List<string> { "B31" };
            Assert.Equal("R-32", Assert.Single(Ok(await Receipt.GetFilteredActiveReceiptListWithMobilePhone("5550302", 0, 50, shops: shops))).Number);
            await Receipt.GetFilteredActiveReceiptCountWithMobilePhone("5550302", shops: shops);
            // Every filter key is sent, empty when not given; only shops is filled here.
            Assert.Equal("GET /api/receipt/filtered/5550302/count/?tagId=&shops=B31&createdBy=&receiptNumber=&minAmount=&maxAmount=&startDate=&endDate=", api.Server.LastRequest);
            await Receipt.GetActiveReceiptTotalAmountWithMobilePhone("5550302");
            Assert.Equal("GET /api/receipt/5550302/totalAmount/", api.Server.LastRequest);
            await Receipt.GetTotalCount("5550302", "B31", Day, Day);
            Assert.StartsWith("GET /api/receipt/5550302/?shopBoardName=B31&startDate=2024-01-02T", api.Server.LastRequest);

            var receipt = new Models.Receipt { Id = 3101, MobilePhone = "5550302", Number = "R-31" };
            Assert.True(Ok(await Receipt.Revoke("Mistyped", new[] { receipt })));
            // The revoke reason travels in the query, not in the body.
            Assert.Equal("POST /api/receipt/revoke/?revokeDescription=Mistyped", api.Server.LastRequest);
            Assert.True(Ok(await Receipt.Revoke("Same as R-30 & R-29", new[] { receipt })));
            // Spaces become %20 and "&" becomes %26, so the reason is not split into another query
            // key.
            Assert.Equal("POST /api/receipt/revoke/?revokeDescription=Same%20as%20R-30%20%26%20R-29", api.Server.LastRequest);
            Assert.True(Ok(await ReceiptImage.Create(new[] { new Models.ReceiptImage { ReceiptId = 3101, VisualId = 6 } })));
        }

        [Fact]
        public async Task MemberCardsTroyCardsAndTerminalReports()
        {
            api.Server.Seed("card/5550303", new Models.CardHistory { CardNumber = "C-31", Description = "Given" });
            Assert.Equal("C-31", Assert.Single(Ok(await Card.GetList("5550303"))).CardNumber);
            Assert.True(Ok(await Card.GiveCard("C-32", "5550303")));
            // Giving a card is a POST.
            Assert.Equal("POST /api/card/?cardNumber=C-32&mobilePhone=5550303", api.Server.LastRequest);
            Assert.True(Ok(await Card.CardCancellation("C-32", "5550303", "Lost")));
            // Cancelling is a GET, with the reason as a query value.
            Assert.Equal("GET /api/card/?cardNumber=C-32&mobilePhone=5550303&description=Lost", api.Server.LastRequest);

            api.Server.Seed("troyCard/5550303", new Models.TroyCardHistory());
            Assert.Single(Ok(await TroyCard.GetList("5550303")));
            Assert.True((await TroyCard.GiveCard("T-31", "5550303")).IsSuccessStatusCode);
            // For Troy cards the phone goes in the path and the card number in the query.
            Assert.Equal("POST /api/troyCard/5550303/?cardNumber=T-31", api.Server.LastRequest);
            await TroyCard.LostOrStolenCard("T-31", "T-32", "5550303", "Stolen");
            // A lost or stolen card sends the old and new numbers together in one PUT.
            Assert.Equal("PUT /api/troyCard/5550303/?cardNumber=T-31&newCardNumber=T-32&description=Stolen", api.Server.LastRequest);

            api.Server.Seed("TroyTerminal/commonReport",
                new Models.TroyTerminalCommonReport(Day, 10m, 5411, "Cafe", "T31", 31, "OK", 1, "Bank", "1", "00", "4031", 7),
                new Models.TroyTerminalCommonReport(Day, 10m, 5411, "Other", "T32", 32, "OK", 1, "Bank", "1", "00", "4032", 8));
            // Two rows are seeded; the terminal and card filter must leave only "Cafe".
            Assert.Equal("Cafe", Assert.Single(Ok(await TroyTerminal.GetCommonReport("T31", "4031", Day.AddDays(-7), Day))).ShopName);
            Assert.True(Ok(await TroyTerminal.GetExcel("a@b.c")));
            // "@" in the recipients is sent as %40.
            Assert.Equal("GET /api/report/troyterminalexcellist/?recipients=a%40b.c", api.Server.LastRequest);
        }

        [Fact]
        public async Task MemberCampaignPointsCouponsGiftsAndGains()
        {
            api.Server.Seed("campaignpoint/5550304", new Models.CampaignPoint { CampaignId = 931, CampaignName = "Spring", Points = 40m });
            Assert.Equal("Spring", Assert.Single(Ok(await CampaignPoint.GetList("5550304"))).CampaignName);
            api.Server.Seed("campaignpoint/931/history/5550304", new Models.PointHistoryPeriodGroup { PeriodNumber = 2, Name = "March" });
            Assert.Equal("March", Assert.Single(Ok(await CampaignPoint.GetPointHistory(931, "5550304"))).Name);
            api.Server.Seed("campaign/931/ExtraPointsData", new Models.ExtraPointsData { MobilePhone = "5550304", Name = "Bonus" }, new Models.ExtraPointsData { MobilePhone = "5550398", Name = "Other" });
            // A row for another phone is seeded, so Single proves the list is filtered by member.
            Assert.Equal("Bonus", Assert.Single(Ok(await Campaign.GetExtraPointsData(931, "5550304"))).Name);
            api.Server.Seed("campaigncode/931", new Models.CampaignCodeView { Code = "X31", MemberMobilePhone = "5550304" });
            Assert.Equal("X31", Assert.Single(Ok(await CampaignCode.GetList(931, "5550304"))).Code);
            // The code sent comes back as the member's code.
            Assert.Equal("X32", Ok(await Member.SetCampaignCodeToMember("5550304", 931, new Models.CampaignCode { Code = "X32" })).Code);
            Assert.Equal("POST /api/member/5550304/code/931/", api.Server.LastRequest);

            api.Server.Seed("coupon/5550304",
                new { CouponNumber = 5, CampaignId = 931, GiftId = 3, IsActive = true },
                new { CouponNumber = 4, CampaignId = 931, GiftId = 3, IsActive = false, RevokeDescription = "Lost" });
            // IsActive splits the seeded coupons into active and revoked.
            Assert.Equal(5, Assert.Single(Ok(await Coupon.GetActiveList("5550304", 931))).CouponNumber);
            var revokedCoupon = Assert.Single(Ok(await Coupon.GetRevokedList("5550304", 931)));
            Assert.Equal((4, "Lost"), (revokedCoupon.CouponNumber, revokedCoupon.RevokeDescription));
            api.Server.Seed("coupon", new { Id = 931005, CouponNumber = 931005, GiftId = 3, GiftName = "Mug" });
            // Looked up by coupon number and gift together.
            Assert.Equal("Mug", Ok(await Coupon.GetByGiftId(931005, 3)).GiftName);
            Assert.NotNull(Ok(await Coupon.GiveGift(3, "5550304")));
            Assert.Equal("POST /api/member/5550304/action/givecoupon/3/", api.Server.LastRequest);

            Assert.True(Ok(await CouponPrint.Create(new Models.CouponPrint { CouponNumber = 931005, GiftId = 3 })));
            api.Server.Seed("CouponPrint/931005", new Models.CouponPrint { CouponNumber = 931005, GiftId = 3, CreatedBy = "clerk" }, new Models.CouponPrint { CouponNumber = 931005, GiftId = 4 });
            // Of the two seeded prints for one coupon, only the one for gift 3 matches.
            Assert.Equal("clerk", Assert.Single(Ok(await CouponPrint.GetList(931005, 3))).CreatedBy);

            api.Server.Seed("receivablegift/931", new Models.ReceivableGift { GiftId = 3, GiftName = "Mug", Receivable = 2 });
            Assert.Equal(2, Assert.Single(Ok(await ReceivableGift.GetList(931, "5550304"))).Receivable);

            Ok(await ManualGain.Create(new Models.ManualGain { CampaignId = 931, MobilePhone = "5550304", Points = 15m, Description = "Birthday" }));
            // Written by Create and read back by phone and campaign.
            var gain = Assert.Single(Ok(await ManualGain.Get("5550304", 931)));
            Assert.Equal((15m, "Birthday"), (gain.Points, gain.Description));
            Assert.Empty(Ok(await ManualGain.Get("5550304", 932)));

            await ReceiptCampaignGain.ReCalculate(931, "5550304", Day, Day, true, false);
            Assert.StartsWith("GET /api/receiptcampaigngain/recalculate/?campaignId=931&mobilePhone=5550304&startDate=2024-01-02T", api.Server.LastRequest);
            // Booleans go out as "True"/"False", the .NET text form.
            Assert.EndsWith("&allReceiptReCalculate=True&extraPointsRecalculate=False", api.Server.LastRequest);

            api.Server.Seed("report/CampaignPoints/931", new Models.ReportMemberPoints { MobilePhone = "5550304", Rank = 1, TotalPoints = 40m });
            // Only the member's rank is checked; the other filters are left null.
            Assert.Equal(1, Assert.Single(Ok(await Report.GetCampaignPoints(931, null, null, 30, "5550304"))).Rank);
        }

        [Fact]
        public async Task RejectedPendingReceiptsAndRejectReasons()
        {
            api.Server.Seed("PendingReceipt/RejectReason", new Models.PendingReceiptRejectReason { RejectReason = "Torn", IsActive = true });
            Assert.Contains(Ok(await PendingReceipt.GetRejectReasonList()), r => r.RejectReason == "Torn");
            api.Server.Seed("PendingReceipt/Rejected", new Models.PendingReceipt { MobilePhone = "5550305", Number = "P-31", Amount = 12m });
            Assert.Contains(Ok(await PendingReceipt.GetRejectedList(0, 25)), p => p.Number == "P-31");
            // Paging uses $skip and $take query keys.
            Assert.Equal("GET /api/PendingReceipt/Rejected/?$skip=0&$take=25", api.Server.LastRequest);
            await PendingReceipt.GetRejectedCount();
            // The count has its own path and no paging values.
            Assert.Equal("GET /api/PendingReceipt/Rejected/Count/", api.Server.LastRequest);
        }

        [Fact]
        public async Task TheDaysLiveFigures()
        {
            api.Server.Seed("report/dailysummary", new Models.ReportDailySummary { Date = Day, NumberOfNewMembers = 31 });
            // The summaries are read back by day range, here a single day.
            Assert.Contains(Ok(await Report.DailySummaryReport(Day, Day)), s => s.NumberOfNewMembers == 31);
            api.Server.Seed("report/campaignsummary", new Models.ReportCampaignSummary { Name = "Spring31", NumberOfCoupons = 4 });
            Assert.Contains(Ok(await Report.CampaignSummaryReport(Day, Day)), s => s.Name == "Spring31" && s.NumberOfCoupons == 4);
        }
    }
}
