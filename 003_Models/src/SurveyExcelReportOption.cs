/*
 * One option row for a survey Excel report, with its percentage kept as text.
 */
namespace Models
{
    public struct SurveyExcelReportOption
    {
        public string Title { get; set; }

        public int AnswersOfNumber { get; set; }

        public string AnswersOfPercent { get; set; }

        public string CustomAnswer { get; set; }
    }
}
