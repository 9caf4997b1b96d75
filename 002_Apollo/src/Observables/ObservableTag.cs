/*
 * Wraps a Tag model for binding, forwarding each property to Entity and calling OnPropertyChanged
 * only when static object.Equals reports a different value. The class adds no state or logic of
 * its own: the name, mall code, colour, the group of To… flags and the audit fields all live on
 * the model.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Apollo.Observables
{
    public class ObservableTag: Observable<Models.Tag>
    {
        /// <summary>
        /// The model given here backs every accessor, and none of them checks Entity for null.
        /// </summary>
        public ObservableTag(Models.Tag entity) : base(entity)
        {
        }

        public Guid Id
        {
            // Guid compares by value under Equals, so assigning an equal Guid from another
            // instance sends nothing.
            get => Entity.Id;
            set
            {
                if (Equals(Entity.Id, value)) return;
                Entity.Id = value;
                OnPropertyChanged();
            }
        }

        [Required]
        [MaxLength(50)]
        public string Name
        {
            // Required and MaxLength(50) annotate the property for validators only; the setter
            // writes empty, null or longer names as given.
            get => Entity.Name;
            set
            {
                if (Equals(Entity.Name, value)) return;
                Entity.Name = value;
                OnPropertyChanged();
            }
        }

        public string MallCode
        {
            get => Entity.MallCode;
            set
            {
                // Compared by ordinal string content, so a code that differs only in letter case
                // counts as a change.
                if (Equals(Entity.MallCode, value)) return;
                Entity.MallCode = value;
                OnPropertyChanged();
            }
        }

        public int Color
        {
            // The colour is kept as a plain int and passed through unchanged; nothing here
            // converts or range-checks it.
            get => Entity.Color;
            set
            {
                if (Equals(Entity.Color, value)) return;
                Entity.Color = value;
                OnPropertyChanged();
            }
        }

        public bool ToShop
        {
            // Each To… flag is an independent bool on the model; the wrapper sets no rule between
            // them, so any combination can be stored.
            get => Entity.ToShop;
            set
            {
                if (Equals(Entity.ToShop, value)) return;
                Entity.ToShop = value;
                OnPropertyChanged();
            }
        }

        public bool ToMember
        {
            get => Entity.ToMember;
            set
            {
                if (Equals(Entity.ToMember, value)) return;
                Entity.ToMember = value;
                OnPropertyChanged();
            }
        }

        public bool ToContentPage
        {
            get => Entity.ToContentPage;
            set
            {
                if (Equals(Entity.ToContentPage, value)) return;
                Entity.ToContentPage = value;
                OnPropertyChanged();
            }
        }

        public bool ToContentCategory
        {
            get => Entity.ToContentCategory;
            set
            {
                if (Equals(Entity.ToContentCategory, value)) return;
                Entity.ToContentCategory = value;
                OnPropertyChanged();
            }
        }

        public bool ToContentType
        {
            get => Entity.ToContentType;
            set
            {
                if (Equals(Entity.ToContentType, value)) return;
                Entity.ToContentType = value;
                OnPropertyChanged();
            }
        }

        public bool ToCampaign
        {
            get => Entity.ToCampaign;
            set
            {
                if (Equals(Entity.ToCampaign, value)) return;
                Entity.ToCampaign = value;
                OnPropertyChanged();
            }
        }

        public bool ToGift
        {
            get => Entity.ToGift;
            set
            {
                if (Equals(Entity.ToGift, value)) return;
                Entity.ToGift = value;
                OnPropertyChanged();
            }
        }

        public bool ToReceipt
        {
            get => Entity.ToReceipt;
            set
            {
                if (Equals(Entity.ToReceipt, value)) return;
                Entity.ToReceipt = value;
                OnPropertyChanged();
            }
        }

        public bool ToSector
        {
            get => Entity.ToSector;
            set
            {
                if (Equals(Entity.ToSector, value)) return;
                Entity.ToSector = value;
                OnPropertyChanged();
            }
        }

        public string CreatedBy
        {
            get => Entity.CreatedBy;
            set
            {
                // CreatedBy, like the other audit fields, is only forwarded; nothing here fills it
                // in when the tag is created or edited.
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
            get => Entity.CreatedDateTime;
            set
            {
                // DateTime equality compares ticks and ignores Kind.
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
            get => Entity.UpdatedBy;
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
            get => Entity.UpdatedDateTime;
            set
            {
                // A nullable time: two nulls count as equal, so clearing an already empty time is
                // silent.
                if (Equals(Entity.UpdatedDateTime, value)) return;
                Entity.UpdatedDateTime = value;
                OnPropertyChanged();
            }
        }
    }
}
