/*
 * Wraps a CampaignPoint entity so each property reads and writes straight through to it. A setter
 * returns early when object.Equals finds the new value equal to the stored one; otherwise it
 * writes the entity and calls OnPropertyChanged with the property name. The last three properties
 * are read-only and computed on each read: two from the entity, and one from
 * State.CurrentUserTokenInfo.Level.
 */
using Models;

namespace Apollo.Observables
{
    public class ObservableCampaignPoint
        : Observable<CampaignPoint>
    {
        #region Constructors

        public ObservableCampaignPoint(CampaignPoint entity)
            : base(entity)
        {
        }

        #endregion

        #region Properties

        public int CampaignId
        {
            get { return Entity.CampaignId; }
            set
            {
                if (object.Equals(Entity.CampaignId, value))
                    return;
                Entity.CampaignId = value;
                OnPropertyChanged("CampaignId");
            }
        }

        public string CampaignName
        {
            get { return Entity.CampaignName; }
            set
            {
                if (object.Equals(Entity.CampaignName, value))
                    return;
                Entity.CampaignName = value;
                OnPropertyChanged("CampaignName");
            }
        }

        /// <summary>
        /// Decimal equality ignores scale, so setting 5.00 when 5.0 is stored counts as equal: the
        /// entity keeps 5.0 and OnPropertyChanged is not called.
        /// </summary>
        public decimal Points
        {
            get { return Entity.Points; }
            set
            {
                if (object.Equals(Entity.Points, value))
                    return;
                Entity.Points = value;
                OnPropertyChanged("Points");
            }
        }

        public int Type
        {
            get { return Entity.Type; }
            set
            {
                if (object.Equals(Entity.Type, value))
                    return;
                Entity.Type = value;
                OnPropertyChanged("Type");
            }
        }

        public int PointGainingKinds
        {
            get { return Entity.PointGainingKinds; }
            set
            {
                if (object.Equals(Entity.PointGainingKinds, value))
                    return;
                Entity.PointGainingKinds = value;
                OnPropertyChanged("PointGainingKinds");
            }
        }

        public decimal SpendAmountToNextGain
        {
            get { return Entity.SpendAmountToNextGain; }
            set
            {
                if (object.Equals(Entity.SpendAmountToNextGain, value))
                    return;
                Entity.SpendAmountToNextGain = value;
                OnPropertyChanged("SpendAmountToNextGain");
            }
        }

        public bool WillCouponNotBePrinted
        {
            get { return Entity.WillCouponNotBePrinted; }
            set
            {
                if (object.Equals(Entity.WillCouponNotBePrinted, value))
                    return;
                Entity.WillCouponNotBePrinted = value;
                OnPropertyChanged("WillCouponNotBePrinted");
            }
        }

        public bool RevokeTheCouponIsPrinted
        {
            get { return Entity.RevokeTheCouponIsPrinted; }
            set
            {
                if (object.Equals(Entity.RevokeTheCouponIsPrinted, value))
                    return;
                Entity.RevokeTheCouponIsPrinted = value;
                OnPropertyChanged("RevokeTheCouponIsPrinted");
            }
        }

        /// <summary>
        /// Null equals null and is skipped, but going from 3 to null is a change, so null is stored
        /// and OnPropertyChanged is called.
        /// </summary>
        public int? VisibilityOrder
        {
            get { return Entity.VisibilityOrder; }
            set
            {
                if (object.Equals(Entity.VisibilityOrder, value))
                    return;
                Entity.VisibilityOrder = value;
                OnPropertyChanged("VisibilityOrder");
            }
        }

        /// <summary>
        /// Compares the stored integer Type with the Points member cast to int, so it reflects
        /// whatever Type holds at read time. The Type setter passes only "Type" to
        /// OnPropertyChanged, not this property's name.
        /// </summary>
        public bool IsPointCampaign => Type == (int)CampaignType.Points;

        /// <summary>
        /// True only when both the point-campaign check and the entity's own flag hold; a non-point
        /// campaign reads false even if the entity flag is set.
        /// </summary>
        public bool ShowPointDetailsWhenPrinting => IsPointCampaign && Entity.ShowPointDetailsWhenPrinting;
        /// <summary>
        /// Depends only on the level in State.CurrentUserTokenInfo, not on any field of this
        /// campaign, so every instance gives the same answer for the same token info.
        /// </summary>
        public bool IsReCalculetableCampaign => State.CurrentUserTokenInfo.Level == UserLevel.CustomerAdmin;

        #endregion
    }
}
