using System;
using System.Collections.Generic;

namespace Models
{
    /// <summary>
    /// One question of a survey; SelectType holds a SelectType value and ChoiceColor a #RRGGBB text.
    /// </summary>
    public class SurveyQuestion
    {
        public int Id { get; set; }

        public int SurveyId { get; set; }

        public string Title { get; set; }

        public int SelectType { get; set; }

        public int DisplayOrder { get; set; }

        public string ChoiceColor { get; set; }

        public int? VisualId { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        [NotSqlColumn]
        public List<SurveyOption> SurveyOptions { get; set; }
    }
}
