/*
 * Wraps a Survey model for data binding: every property reads and writes the wrapped Entity
 * directly, and each setter returns early when static object.Equals finds the new value equal to
 * the stored one, so OnPropertyChanged runs only on a real change. The wrapper keeps no fields of
 * its own, so the model holds all the state. InTimeInterval is computed from the local clock on
 * each read, and nothing here raises a change notification for it, so a bound view sees a new
 * value only when it reads the property again.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Apollo.Annotations;

namespace Apollo.Observables
{
    public class ObservableSurvey : Observable<Models.Survey>
    {
        /// <summary>
        /// Every accessor below dereferences Entity without a null check, so the Survey passed here
        /// must not be null.
        /// </summary>
        public ObservableSurvey(Models.Survey entity) : base(entity)
        {
        }

        /// <summary>
        /// 活動 Id
        /// </summary>
        public int Id
        {
            get { return Entity.Id; }
            set
            {
                // object.Equals boxes both ints and compares their values, so assigning the
                // current Id again changes nothing and sends no notification.
                if (Equals(Entity.Id, value)) return;
                Entity.Id = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 活動開啟狀態
        /// </summary>
        public bool IsActive
        {
            get { return Entity.IsActive; }
            set
            {
                if (Equals(Entity.IsActive, value)) return;
                Entity.IsActive = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// 商場代號
        /// </summary>
        [NotNull]
        [MaxLength(10)]
        public string MallCode
        {
            // NotNull and MaxLength(10) only annotate the property for whatever validates it; the
            // setter itself stores null or a longer code unchanged.
            get { return Entity.MallCode; }
            set
            {
                if (Equals(Entity.MallCode, value)) return;
                Entity.MallCode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 問券標題
        /// </summary>
        [NotNull]
        [Required]
        [MaxLength(200)]
        public string Title
        {
            // Required and MaxLength(200) are likewise not checked here: an empty or over-long
            // title is written to the model as given.
            get { return Entity.Title; }
            set
            {
                if (Equals(Entity.Title, value)) return;
                Entity.Title = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 問券優先度
        /// </summary>
        public int? Priority
        {
            get { return Entity.Priority; }
            set
            {
                // Equals on int? values treats two nulls as equal and null as different from 0, so
                // assigning null when the priority is already null is a no-op, while assigning
                // null over 0 notifies.
                if (Equals(Entity.Priority, value)) return;
                Entity.Priority = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 要填寫問卷的會員篩選條件
        /// </summary>
        public Guid? MemberFilterId
        {
            get { return Entity.MemberFilterId; }
            set
            {
                // A nullable Guid compares by value, with two nulls equal, so reassigning the same
                // filter or null again sends nothing.
                if (Equals(Entity.MemberFilterId, value)) return;
                Entity.MemberFilterId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 活動起始時間
        /// </summary>
        public DateTime BeginDateTime
        {
            get { return Entity.BeginDateTime; }
            set
            {
                // DateTime equality compares ticks and ignores Kind, so a local and a UTC value
                // with the same ticks count as equal and don't notify.
                if (Equals(Entity.BeginDateTime, value)) return;
                Entity.BeginDateTime = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 活動結束時間
        /// </summary>
        public DateTime EndDateTime
        {
            get { return Entity.EndDateTime; }
            set
            {
                // Nothing here checks that the end lies after BeginDateTime; if it doesn't,
                // InTimeInterval returns false at every moment.
                if (Equals(Entity.EndDateTime, value)) return;
                Entity.EndDateTime = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// 建立帳號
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
        /// 建立時間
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
        /// 最後更新帳號
        /// </summary>
        public string UpdatedBy
        {
            get { return Entity.UpdatedBy; }
            set
            {
                if (Equals(Entity.UpdatedBy, value)) return;
                Entity.UpdatedBy = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 最後更新時間
        /// </summary>
        public DateTime? UpdatedDateTime
        {
            get { return Entity.UpdatedDateTime; }
            set
            {
                if (Equals(Entity.UpdatedDateTime, value)) return;
                Entity.UpdatedDateTime = value;
                OnPropertyChanged();
            }
        }

        public bool IsInfoUsersAnswerTheQuestion
        {
            get { return Entity.IsInfoUsersAnswerTheQuestion; }
            set
            {
                if (Equals(Entity.IsInfoUsersAnswerTheQuestion, value)) return;
                Entity.IsInfoUsersAnswerTheQuestion = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 是否在問卷區間內 
        /// </summary>
        public bool InTimeInterval
        {
            get
            {
                var now = DateTime.Now;

                // Both bounds are exclusive: with Begin 09:00 and End 18:00, a read at 12:00 gives
                // true, while a read at exactly 09:00 or 18:00 gives false.
                return now > BeginDateTime && now < EndDateTime;
            }
        }
    }
}
