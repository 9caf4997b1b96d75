/*
 * Bundles the filters for a top report: mall, campaign, shops, date and amount ranges, the
 * customer registration window and status, grouping, and paging through Skip and Take. Apart from
 * the strings, every member is a nullable value type, so criteria that are not set stay null.
 */
using System;

namespace Models
{
    public class TopReportFilterParameter
    {
        public string MallCode { get; set; }

        public int? CampaignId { get; set; }

        public string ShopBoardNames { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public decimal? AmountOfMinReceipt { get; set; }

        public decimal? AmountOfMaxReceipt { get; set; }

        public DateTime? CustomerRegistrationStartDate { get; set; }

        public DateTime? CustomerRegistrationEndDate { get; set; }

        public int? NumberOfGroup { get; set; }

        public string DaysOfWeek { get; set; }

        public bool? CustomerIsActive { get; set; }

        public string CreatedBy { get; set; }

        public bool? GetMembers { get; set; }

        public string GroupNameFilter { get; set; }

        public int? Skip { get; set; }

        public int? Take { get; set; }

        public string MemberFilterId { get; set; }
    }
}
