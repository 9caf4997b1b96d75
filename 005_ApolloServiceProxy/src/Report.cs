/*
 * Calls the report routes. The Excel methods use GetRaw and reduce the response to a success flag
 * plus status code, so the caller learns only whether the request succeeded. The summary, top,
 * comparison, points and pyramid methods return HttpBase.Get's typed ApiResult instead. Every call
 * builds its full query by interpolation, so null arguments become empty values rather than being
 * left out. TopReport's second overload and MembersOfTopReport read their filters from the same
 * TopReportFilterParameter, so a change to that type touches both URLs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using Models;

namespace ApolloServiceProxy
{
    public static class Report
    {
        public static async Task<ApiResult<bool>> GlobalExcelReport(DateTime startDate, DateTime endDate, string recipients, Guid? memberFilterId, int? campaignId)
        {
            // recipients is inserted as given here, whereas the other Excel methods pass it
            // through ToUrlString. A null memberFilterId or campaignId leaves an empty value.
            HttpResponseMessage res = await HttpBase.GetRaw($"report/globalexcelreport/?recipients={recipients}&startDate={startDate.ToUrlString()}&endDate={endDate.ToUrlString()}&memberFilterId={memberFilterId}&campaignId={campaignId}");
            // IsSuccessStatusCode fills both bool arguments, so a failed request reports false
            // with its status code. The body is never read.
            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> MemberExcelReport(string recipients)
        {
            // Sends only the recipients. Nothing narrows the member list on this route.
            HttpResponseMessage res = await HttpBase.GetRaw($"report/memberexcellist/?recipients={recipients.ToUrlString()}");
            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> ReceiptExcelReport(DateTime startDate, DateTime endDate, DateTime createdStartDate, DateTime createdEndDate, string recipients, decimal? maxAmount, decimal? minAmount, Guid? memberFilterId = null, string mobilePhone = null)
        {
            // Takes two pairs of non-nullable dates, so both the receipt range and the created
            // range are always sent. maxAmount and minAmount use their default string form and are
            // empty when null, and mobilePhone is inserted without ToUrlString.
            HttpResponseMessage res = await HttpBase.GetRaw($"report/receiptexcellist/?startDate={startDate.ToUrlString()}&endDate={endDate.ToUrlString()}&createdStartDate={createdStartDate.ToUrlString()}&createdEndDate={createdEndDate.ToUrlString()}&recipients={recipients.ToUrlString()}&maxAmount={maxAmount}&minAmount={minAmount}&memberFilterId={memberFilterId}&mobilePhone={mobilePhone}");
            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> SurveyExcelReport(int surveyId, DateTime startDate, DateTime endDate, string recipients)
        {
            // surveyId is required and is sent with the date range. recipients passes through
            // ToUrlString.
            HttpResponseMessage res = await HttpBase.GetRaw($"report/surveyexcellist/?surveyId={surveyId}&startDate={startDate.ToUrlString()}&endDate={endDate.ToUrlString()}&recipients={recipients.ToUrlString()}");
            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> ReceiptPointsExcelReport(int campaignId, DateTime startDate, DateTime endDate, string recipients, Guid? memberFilterId = null)
        {
            // Has the same shape as ReceiptExcelReport but is scoped to one campaign.
            // memberFilterId is optional and empty when omitted.
            HttpResponseMessage res = await HttpBase.GetRaw($"report/receiptpointsexcellist/?campaignId={campaignId}&startDate={startDate.ToUrlString()}&endDate={endDate.ToUrlString()}&recipients={recipients.ToUrlString()}&memberFilterId={memberFilterId}");
            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> MemberPointsExcelReport(int campaignId, string recipients, Guid? memberFilterId = null)
        {
            // Sends no date range. The request is scoped only by campaign and the optional member
            // filter.
            HttpResponseMessage res = await HttpBase.GetRaw($"report/memberpointsexcellist/?campaignId={campaignId}&recipients={recipients.ToUrlString()}&memberFilterId={memberFilterId}");
            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<System.Collections.Generic.IEnumerable<Models.ReportDailySummary>>> DailySummaryReport(DateTime startDate, DateTime endDate, Guid? memberFilterId = null)
        {
            // The dates are non-nullable, so both bounds are always sent. A null memberFilterId
            // gives "memberFilterId=".
            return await HttpBase.Get<System.Collections.Generic.IEnumerable<Models.ReportDailySummary>>($"report/dailysummary/?startDate={startDate.ToUrlString()}&endDate={endDate.ToUrlString()}&memberFilterId={memberFilterId}");
        }

        public static async Task<ApiResult<System.Collections.Generic.IEnumerable<Models.ReportCampaignSummary>>> CampaignSummaryReport(DateTime startDate, DateTime endDate, int? campaignId = null, Guid? memberFilterId = null)
        {
            // With both optional arguments null, the query ends "&campaignId=&memberFilterId=".
            // Giving a campaignId adds it to the filter.
            return await HttpBase.Get<System.Collections.Generic.IEnumerable<Models.ReportCampaignSummary>>($"report/campaignsummary/?startDate={startDate.ToUrlString()}&endDate={endDate.ToUrlString()}&campaignId={campaignId}&memberFilterId={memberFilterId}");
        }

        public static async Task<ApiResult<System.Collections.Generic.IEnumerable<Models.ReportTop>>> TopReport(string reportGroup, DateTime? startDate = null, DateTime? endDate = null, string memberFilterId = null)
        {
            // startDate?.ToUrlString() yields null for a missing date, which interpolates as
            // empty, for example "startDate=&endDate=". memberFilterId is a string here, not a
            // Guid as in most other methods.
            return await HttpBase.Get<System.Collections.Generic.IEnumerable<Models.ReportTop>>($"report/reporttop/?reportGroup={reportGroup}&startDate={startDate?.ToUrlString()}&endDate={endDate?.ToUrlString()}&memberFilterId={memberFilterId}");
        }

        public static async Task<ApiResult<System.Collections.Generic.IEnumerable<Models.ReportTop>>> TopReport(string reportGroup, TopReportFilterParameter param, string recipients = null, string memberFilterId = null)
        {
            // This overload puts reportGroup in the path rather than the query and takes the other
            // filters from param. Fields such as ShopBoardNames and DaysOfWeek use their default
            // string conversion, so their type decides the text sent. recipients and
            // memberFilterId are inserted as given.
            return await HttpBase.Get<System.Collections.Generic.IEnumerable<Models.ReportTop>>($"report/reporttop/{reportGroup}/?startDate={param.StartDate?.ToUrlString()}&endDate={param.EndDate?.ToUrlString()}&" +
                                                                                                $"amountOfMinReceipt={param.AmountOfMinReceipt}&" +
                                                                                                $"amountOfMaxReceipt={param.AmountOfMaxReceipt}&" +
                                                                                                $"numberOfGroup={param.NumberOfGroup}&" +
                                                                                                $"campaignId={param.CampaignId}&" +
                                                                                                $"createdBy={param.CreatedBy}&" +
                                                                                                $"customerIsActive={param.CustomerIsActive}&" +
                                                                                                $"shopBoardNames={param.ShopBoardNames}&" +
                                                                                                $"daysOfWeek={param.DaysOfWeek}&customerRegistrationStartDate={param.CustomerRegistrationStartDate?.ToUrlString()}&" +
                                                                                                $"customerRegistrationEndDate={param.CustomerRegistrationEndDate?.ToUrlString()}&recipients={recipients}&memberFilterId={memberFilterId}");

        }

        public static async Task<ApiResult<ComparisonResult>> ComparisonReport(DateTime? period1StartDate, DateTime? period1EndDate, DateTime? period2StartDate, DateTime? period2EndDate,
                                                                               int? campaign1Id, int? campaign2Id, int type, Guid? memberFilterId = null)
        {
            // type is the only required scalar. Each of the four period dates is optional and
            // becomes empty when null, and the two campaign ids are sent as given or left empty.
            return await HttpBase.Get<ComparisonResult>($"report/comparison/?period1StartDate={period1StartDate?.ToUrlString()}&period1EndDate={period1EndDate?.ToUrlString()}&" +
                                                        $"period2StartDate={period2StartDate?.ToUrlString()}&period2EndDate={period2EndDate?.ToUrlString()}&" +
                                                        $"campaign1Id={campaign1Id}&campaign2Id={campaign2Id}&type={type}&memberFilterId={memberFilterId}");
        }

        public static async Task<ApiResult<System.Collections.Generic.IEnumerable<Models.MembersOfReportTop>>> MembersOfTopReport(string reportGroup, TopReportFilterParameter param, string recipients = null, string memberFilterId = null)
        {
            // Carries the same filters as TopReport's second overload, plus groupNameFilter and
            // paging as $skip and $top, with $top taken from param.Take. Filters added to one URL
            // have to be added to the other to keep them in step.
            return await HttpBase.Get<System.Collections.Generic.IEnumerable<Models.MembersOfReportTop>>($"report/reporttopmembers/{reportGroup}/?" +
                                                                                                         $"$skip={param.Skip}&" +
                                                                                                         $"$top={param.Take}&" +
                                                                                                         $"startDate={param.StartDate?.ToUrlString()}&endDate={param.EndDate?.ToUrlString()}&" +
                                                                                                         $"amountOfMinReceipt={param.AmountOfMinReceipt}&" +
                                                                                                         $"amountOfMaxReceipt={param.AmountOfMaxReceipt}&" +
                                                                                                         $"numberOfGroup={param.NumberOfGroup}&" +
                                                                                                         $"campaignId={param.CampaignId}&" +
                                                                                                         $"createdBy={param.CreatedBy}&" +
                                                                                                         $"customerIsActive={param.CustomerIsActive}&" +
                                                                                                         $"shopBoardNames={param.ShopBoardNames}&" +
                                                                                                         $"daysOfWeek={param.DaysOfWeek}&customerRegistrationStartDate={param.CustomerRegistrationStartDate?.ToUrlString()}&" +
                                                                                                         $"customerRegistrationEndDate={param.CustomerRegistrationEndDate?.ToUrlString()}&groupNameFilter={param.GroupNameFilter}&recipients={recipients}&memberFilterId={memberFilterId}");
        }

        public static async Task<ApiResult<System.Collections.Generic.IEnumerable<Models.ReportReceiptPoints>>> GetList(int campaignId, DateTime startDate, DateTime endDate, int? skip = null, int? take = null, string mobilePhones = null, Guid? memberFilterId = null)
        {
            // Paging here uses plain skip and take rather than the $-prefixed names, and null
            // values leave "skip=&take=". mobilePhones is one string inserted as given.
            return await HttpBase.Get<System.Collections.Generic.IEnumerable<Models.ReportReceiptPoints>>($"report/receiptpoints/?campaignId={campaignId}&startDate={startDate.ToUrlString()}&endDate={endDate.ToUrlString()}&skip={skip}&take={take}&mobilePhones={mobilePhones}&memberFilterId={memberFilterId}");
        }

        public static async Task<ApiResult<System.Collections.Generic.IEnumerable<ReportValuePyramid>>> GetReportValuePyramid(DateTime startDate, DateTime endDate, Guid? memberFilterId = null)
        {
            // Both date bounds are always sent. memberFilterId is optional and empty when null.
            return await HttpBase.Get<System.Collections.Generic.IEnumerable<ReportValuePyramid>>($"report/reportvaluepyramid/?startDate={startDate.ToUrlString()}&endDate={endDate.ToUrlString()}&memberFilterId={memberFilterId}");
        }

        public static async Task<ApiResult<bool>> GiftToExcelReport(int campaignId, string recipients)
        {
            // campaignId goes in the path and recipients in the query, passed through ToUrlString.
            HttpResponseMessage res = await HttpBase.GetRaw($"report/GiftToExcelReport/{campaignId}?recipients={recipients.ToUrlString()}");
            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<IEnumerable<ReportMemberPoints>>> GetCampaignPoints(int campaignId, Guid? memberFilterId, int? skip = null, int? take = null, string memberMobilePhone = null)
        {
            // Paging uses $skip and $take, which are empty when null. memberMobilePhone and
            // memberFilterId are inserted as given.
            return await HttpBase.Get<IEnumerable<ReportMemberPoints>>($"report/CampaignPoints/{campaignId}?memberFilterId={memberFilterId}&$skip={skip}&$take={take}&memberMobilePhone={memberMobilePhone}");
        }

        public static async Task<ApiResult<bool>> ShopExcelReport(string recipients)
        {
            // Like MemberExcelReport, this sends only the recipients and maps the response status
            // to the bool result.
            HttpResponseMessage res = await HttpBase.GetRaw($"report/shopexcellist/?recipients={recipients.ToUrlString()}");
            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode);
        }
    }
}
