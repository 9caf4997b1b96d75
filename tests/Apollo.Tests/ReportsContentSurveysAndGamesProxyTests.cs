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
    /// The proxy calls of the report, content, survey, mall game and report mail news screens that
    /// the area tests do not make. What the stand-in can't build from the client's own writes
    /// (lists under a parent id, report rows) is seeded as the server would hold it.
    /// </summary>
    [Collection("Api")]
    public class ReportsContentSurveysAndGamesProxyTests
    {
        private readonly ApiFixture api;

        public ReportsContentSurveysAndGamesProxyTests(ApiFixture api) => this.api = api;

        [Fact]
        public async Task MallGamesAndTheirArguments()
        {
            // The server assigns the id, so a zero id would mean nothing was stored.
            var mallGame = Ok(await MallGame.Create(new Models.MallGame { GameId = 40, Name = "Wheel week", StartDate = new DateTime(2024, 3, 1), EndDate = new DateTime(2024, 3, 8) }));
            Assert.NotEqual(0, mallGame.Id);
            mallGame.Name = "Wheel month";
            Assert.True(Ok(await MallGame.Update(mallGame)));
            Assert.Equal("Wheel month", Assert.Single(Ok(await MallGame.GetList()), g => g.Id == mallGame.Id).Name);

            var slices = new Models.MallGameArgument { MallGameId = mallGame.Id, GameVariableId = 3, Value = "8" };
            Assert.True(Ok(await MallGameArgument.CreateOrUpdate(new List<Models.MallGameArgument> { slices })));
            // CreateOrUpdate with one new argument stores exactly one row, which is read back to
            // get its server id.
            slices = Assert.Single(Ok(await MallGameArgument.GetList(mallGame.Id)));
            Assert.Equal("8", slices.Value);

            // A changed argument and a new one go in one call, as the sheet sends them.
            slices.Value = "12";
            var colour = new Models.MallGameArgument { MallGameId = mallGame.Id, GameVariableId = 4, Value = "red" };
            // The first argument keeps its id and is updated in place, so the list must hold two
            // rows after this, not three.
            Assert.True(Ok(await MallGameArgument.CreateOrUpdate(new List<Models.MallGameArgument> { slices, colour })));
            var stored = Ok(await MallGameArgument.GetList(mallGame.Id)).OrderBy(a => a.GameVariableId);
            Assert.Equal(new[] { (3, "12"), (4, "red") }, stored.Select(a => (a.GameVariableId, a.Value)));
        }

        [Fact]
        public async Task MallsAreListedAndTheirAutomaticReportChanged()
        {
            Ok(await Mall.Create(new Models.Mall { Code = "rep1", Name = "Report mall" }));
            Assert.Contains(Ok(await Mall.GetList()), m => m.Code == "rep1");

            var fields = new Dictionary<string, object>
            {
                [nameof(Models.Mall.AutoReportMailList)] = "a@b.c",
                [nameof(Models.Mall.AutoReportHour)] = 7,
                [nameof(Models.Mall.AutoReportIsActive)] = true,
            };
            // Update takes property names mapped to new values; nameof keeps the keys in step with
            // the model.
            Assert.True(Ok(await Mall.Update("rep1", fields)));
            var mall = Ok(await Mall.Get("rep1"));
            Assert.Equal(("a@b.c", 7, true), (mall.AutoReportMailList, mall.AutoReportHour, mall.AutoReportIsActive));
        }

        [Fact]
        public async Task SurveyQuestionsOptionsAnswersAndClones()
        {
            var survey = Ok(await Survey.Create(new Models.Survey { Title = "Parking", IsActive = false }));
            Assert.Contains(Ok(await Survey.GetSurveyList()), s => s.Id == survey.Id);
            Assert.True(Ok(await Survey.Clone(survey.Id, "Parking2")));
            // The clone title is sent in the query string.
            Assert.Equal($"POST /api/survey/{survey.Id}/?title=Parking2", api.Server.LastRequest);
            // A space and '#' in the title must be escaped: "Parking #2" goes out as
            // "Parking%20%232", otherwise '#' would cut the rest off as a fragment.
            Assert.True(Ok(await Survey.Clone(survey.Id, "Parking #2")));
            Assert.Equal($"POST /api/survey/{survey.Id}/?title=Parking%20%232", api.Server.LastRequest);

            // Questions are read under their survey's id.
            api.Server.Seed("surveyquestion/9001", new Models.SurveyQuestion { Id = 9050, SurveyId = 9001, Title = "Where?", SurveyOptions = new List<Models.SurveyOption> { new Models.SurveyOption { Title = "P1" } } });
            // Questions seeded under "surveyquestion/9001" are what both the undated and the dated
            // overloads read back.
            var question = Assert.Single(Ok(await SurveyQuestion.GetSurveyQuestionList(9001, (DateTime?)null)));
            Assert.Equal(("Where?", "P1"), (question.Title, Assert.Single(question.SurveyOptions).Title));
            Assert.Single(Ok(await SurveyQuestion.GetSurveyQuestionList(9001, new DateTime(2024, 1, 1), new DateTime(2024, 2, 1))));

            Assert.True(Ok(await SurveyQuestion.CreateAndUpdate(new[] { new Models.SurveyQuestion { Id = 9101, SurveyId = survey.Id, Title = "Level?" } })));
            Assert.True(Ok(await SurveyQuestion.Delete(9101)));
            // Deleting an id that is already gone comes back as an error result rather than a
            // success.
            Assert.True((await SurveyQuestion.Delete(9101)).HasError);

            var day = new DateTime(2024, 1, 1);
            Assert.True(Ok(await SurveyOption.Create(new[] { new Models.SurveyOption { QuestionId = 9101, Title = "Level -1" }, new Models.SurveyOption { QuestionId = 9101, Title = "Level -2" } })));
            var options = Ok(await SurveyOption.GetSurveyOptionListWithPercent(9101, startDate: day, endDate: day.AddDays(7))).ToList();
            // Options come back in creation order, so options[0] is "Level -1".
            Assert.Equal(new[] { "Level -1", "Level -2" }, options.Select(o => o.Title));
            Assert.True(Ok(await SurveyOption.Delete(options[0].Id)));
            Assert.Equal("Level -2", Assert.Single(Ok(await SurveyOption.GetSurveyOptionListWithPercent(9101, startDate: day, endDate: day.AddDays(7)))).Title);

            // Answers are kept under the survey they answer and read back by option.
            var answers = new List<Models.SurveyAnswer> { new Models.SurveyAnswer { SurveyId = 9001, OptionId = 1, MobilePhone = "5550101" }, new Models.SurveyAnswer { SurveyId = 9001, OptionId = 2, MobilePhone = "5550102" } };
            // Both answers are stored under survey 9001, and only the option-2 answer should match
            // the read below.
            Assert.True(Ok(await Survey.CreateAnswers(answers, 9001, "5550101")));
            Assert.Equal("5550102", Assert.Single(Ok(await Survey.GetSurveyAnswersByOptionId(9001, 2, day, day.AddDays(7), 0, 25))).MobilePhone);
            // The stand-in keeps documents and can't answer a bare number, so only the request is checked.
            await Survey.GetSurveyAnswersCount(9001, 2, day, day.AddDays(7));
            // StartsWith because the formatted dates follow in the query.
            Assert.StartsWith("GET /api/survey/count/?surveyId=9001&optionId=2&startDate=", api.Server.LastRequest);
        }

        [Fact]
        public async Task ReportsAreReadAndMailedToTheirRecipients()
        {
            var day = new DateTime(2024, 1, 2);
            Assert.True(Ok(await Report.GlobalExcelReport(day, day.AddDays(1), "a@b.c", null, 3)));
            Assert.StartsWith("GET /api/report/globalexcelreport/?recipients=a@b.c&startDate=", api.Server.LastRequest);
            // A null member filter goes out as an empty value, not as an omitted key.
            Assert.EndsWith("&memberFilterId=&campaignId=3", api.Server.LastRequest);
            Assert.True(Ok(await Report.SurveyExcelReport(5, day, day.AddDays(1), "a@b.c")));
            Assert.StartsWith("GET /api/report/surveyexcellist/?surveyId=5&startDate=", api.Server.LastRequest);
            Assert.True(Ok(await Report.ReceiptPointsExcelReport(6, day, day.AddDays(1), "a@b.c")));
            Assert.StartsWith("GET /api/report/receiptpointsexcellist/?campaignId=6&startDate=", api.Server.LastRequest);
            Assert.True(Ok(await Report.MemberPointsExcelReport(6, "a@b.c")));
            // Here '@' goes out escaped as %40.
            Assert.Equal("GET /api/report/memberpointsexcellist/?campaignId=6&recipients=a%40b.c&memberFilterId=", api.Server.LastRequest);

            // Report rows are seeded under a fixed path, so the campaign id and dates do not
            // filter them.
            api.Server.Seed("report/receiptpoints", new Models.ReportReceiptPoints { MobilePhone = "5550201", Points = 40m, ReceiptNumber = "R-9" });
            var row = Assert.Single(Ok(await Report.GetList(6, day, day.AddDays(1), 0, 25, "5550201")));
            Assert.Equal(("R-9", 40m), (row.ReceiptNumber, row.Points));

            var filter = new Models.TopReportFilterParameter { StartDate = day, Skip = 0, Take = 25 };
            // Top reports are read under the group name's path segment, so the seed key and
            // nameof(TopShops) must agree.
            api.Server.Seed("report/reporttop/TopShops", new Models.ReportTop { GroupName = "B1", TotalSpending = 300m });
            Assert.Equal("B1", Assert.Single(Ok(await Report.TopReport(nameof(Models.BestOfGroup.TopShops), filter, null))).GroupName);
            api.Server.Seed("report/reporttopmembers/TopShops", new Models.MembersOfReportTop { MobilePhone = "5550202", TotalSpending = 120m });
            Assert.Equal("5550202", Assert.Single(Ok(await Report.MembersOfTopReport(nameof(Models.BestOfGroup.TopShops), filter))).MobilePhone);
        }

        [Fact]
        public async Task ContentListsTagsAndMemberFilters()
        {
            var type = Ok(await ContentType.Create(new Models.ContentType { Name = "Events" }));
            Assert.Contains(Ok(await ContentType.GetList()), t => t.Id == type.Id);
            var category = Ok(await ContentCategory.Create(new Models.ContentCategory { ContentTypeId = type.Id, Name = "Concerts" }));
            Assert.Contains(Ok(await ContentCategory.GetList()), c => c.Id == category.Id);

            api.Server.Seed("contentPageIncludedShop/8001", new Models.ContentPageIncludedShop { ContentPageId = 8001, ShopBoardName = "B3" });
            Assert.Equal("B3", Assert.Single(Ok(await ContentPageIncludedShop.GetList(8001))).ShopBoardName);

            var tag = Ok(await Tag.Create(new Models.Tag { Name = "Family", ToContentPage = true }));
            // The tag is created with ToContentPage, so it must be listed for the ContentPage
            // type.
            Assert.Contains(Ok(await Tag.GetListByTo(nameof(Models.TagTypes.ContentPage))), t => t.Id == tag.Id);

            Ok(await MemberFilter.Create(new Models.MemberFilter { Name = "Regulars", IsReady = true }));
            Assert.Contains(Ok(await MemberFilter.GetList()), f => f.Name == "Regulars" && f.IsReady);
        }
    }
}
