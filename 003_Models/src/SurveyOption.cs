/*
 * Describes one answer option of a survey question, with its display order, optional coordinates,
 * shape and visual, plus audit fields. It also carries one SurveyAnswer object and the option's
 * answer count and percentage.
 */
using System;

namespace Models
{
    public class SurveyOption
    {
        public int Id { get; set; }

        public int QuestionId { get; set; }

        public string Title { get; set; }

        public bool IsCustom { get; set; }

        public int DisplayOrder { get; set; }

        public int? X1 { get; set; }

        public int? X2 { get; set; }

        public int? Y1 { get; set; }

        public int? Y2 { get; set; }

        public int? Shape { get; set; }

        public int? VisualId { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? UpdatedDateTime { get; set; }

        [NotSqlColumn]
        public SurveyAnswer SurveyAnswer { get; set; }

        [ReadOnly]
        public int AnswersOfNumber { get; set; }

        /// <summary>
        /// This is a decimal here, while SurveyExcelReportOption keeps the same figure as a string.
        /// </summary>
        [ReadOnly]
        public decimal AnswersOfPercent { get; set; }
    }
}
