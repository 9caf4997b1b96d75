/*
 * One answer row for a survey Excel report; because it is a struct, it is copied on assignment.
 */
using System;

namespace Models
{
    public struct SurveyExcelReportAnswer
    {
        public string Customer { get; set; }

        public string MobilePhone { get; set; }

        public string CustomAnswer { get; set; }

        public DateTime AnswerTime { get; set; }
    }
}
