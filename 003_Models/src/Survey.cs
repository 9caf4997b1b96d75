using System;

namespace Models
{
    /// <summary>
    /// A mall survey, open between BeginDateTime and EndDateTime to the members of its filter.
    /// </summary>
    public class Survey
    {
        public int Id { get; set; }

        public string MallCode { get; set; }

        public string Title { get; set; }

        public bool IsActive { get; set; }

        public int? Priority { get; set; }

        public Guid? MemberFilterId { get; set; }

        public DateTime BeginDateTime { get; set; }

        public DateTime EndDateTime { get; set; }

        public bool IsInfoUsersAnswerTheQuestion { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? UpdatedDateTime { get; set; }
    }
}
