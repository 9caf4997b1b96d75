/*
 * Wraps a SurveyAnswer model with the same pattern: each property forwards to Entity, and its
 * setter skips OnPropertyChanged when object.Equals finds the value unchanged. Only the
 * CustomAnswer getter tolerates a missing Entity and returns null; this matters because
 * ObservableSurveyOption's SurveyAnswer getter wraps whatever answer its option holds, which may
 * be null.
 */
using System;

namespace Apollo.Observables
{
    public class ObservableSurveyAnswer : Observable<Models.SurveyAnswer>
    {
        public ObservableSurveyAnswer(Models.SurveyAnswer entity) : base(entity)
        {
        }

        /// <summary>
        /// 選項 Id
        /// </summary>
        public int OptionId
        {
            get { return Entity.OptionId; }
            set
            {
                // Equals compares the boxed ints by value, so re-selecting the same option id is
                // silent.
                if (Equals(Entity.OptionId, value)) return;
                Entity.OptionId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 手機號碼
        /// </summary>
        public string MobilePhone
        {
            get { return Entity.MobilePhone; }
            set
            {
                // Strings compare by ordinal content, so a number that differs only in spacing or
                // formatting still counts as a change.
                if (Equals(Entity.MobilePhone, value)) return;
                Entity.MobilePhone = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 問券 Id
        /// </summary>
        public int SurveyId
        {
            get { return Entity.SurveyId; }
            set
            {
                // SurveyId and MallCode are stored as given; nothing here ties them to the survey
                // or option being answered.
                if (Equals(Entity.SurveyId, value)) return;
                Entity.SurveyId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 商場代號
        /// </summary>
        public string MallCode
        {
            get { return Entity.MallCode; }
            set
            {
                if (Equals(Entity.MallCode, value)) return;
                Entity.MallCode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 自填答案
        /// </summary>
        public string CustomAnswer
        {
            // The null-conditional returns null for a wrapper with no model; the setter has no
            // such guard and dereferences Entity.
            get { return Entity?.CustomAnswer; }
            set
            {
                if (Equals(Entity.CustomAnswer, value)) return;
                Entity.CustomAnswer = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// 填寫帳號
        /// </summary>
        public string CreatedBy
        {
            get { return Entity.CreatedBy; }
            set
            {
                if (Equals(Entity.CreatedBy, value)) return;
                Entity.CreatedBy = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 填寫時間
        /// </summary>
        public DateTime CreatedDateTime
        {
            get { return Entity.CreatedDateTime; }
            set
            {
                if (Equals(Entity.CreatedDateTime, value)) return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 會員姓名
        /// </summary>
        public string MemberFullName
        {
            get { return Entity.MemberFullName; }
            set
            {
                if (Equals(Entity.MemberFullName, value)) return;
                Entity.MemberFullName = value;
                OnPropertyChanged();
            }
        }
    }
}
