/*
 * Records which option a phone number chose in a mall's survey, with optional custom text.
 * MemberFullName carries the ReadOnly attribute, and no other field here does.
 */
using System;

namespace Models
{
    public class SurveyAnswer
    {
        public int OptionId { get; set; }

        public string MobilePhone { get; set; }

        public int SurveyId { get; set; }

        public string MallCode { get; set; }

        public string CustomAnswer { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        [ReadOnly]
        public string MemberFullName { get; set; }
    }
}
