/*
 * Turns a campaign's settings into worked examples of how many coupons a purchase earns. Setting
 * Campaign triggers Refresh. Refresh picks a translated label for the previous period, builds a
 * local coupon-count function from the campaign's range, point cost, receipt limit and gain type,
 * and fills two sample lists from that function. It also subscribes to the campaign, so later
 * edits refresh the lists again. Each sample evaluates its count immediately and keeps only
 * formatted strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Apollo.Observables;
using Models;
using Math = System.Math;

namespace Apollo.User_Controls
{
    public class CampaignSampleCalculationsViewModel : Observable
    {
        #region constructors

        public CampaignSampleCalculationsViewModel() { }

        public CampaignSampleCalculationsViewModel(ObservableCampaign campaign) : this()
        {
            Campaign = campaign;
        }
        #endregion

        #region events


        /// <summary>
        /// Receives the changed property's name and acts only on Campaign. The handler attaches to
        /// the campaign that was just assigned, so any change to it rebuilds every sample.
        /// </summary>
        public override void AfterPropertyChanged(string propertyName)
        {
            if (propertyName != nameof(Campaign)) return;

            Refresh();
            Campaign.PropertyChanged += (s, e) =>
            {
                Refresh();
            };
        }

        private void Refresh()
        {
            // None, OnePeriod and Daily all show "Yesterday"; any unlisted period throws.
            switch ((TimePeriod)Campaign.Period)
            {
                case TimePeriod.None:
                    OnePeriodBefore = LocalizationService.Globalization.Translate("Yesterday");
                    break;
                case TimePeriod.Weekly:
                    OnePeriodBefore = LocalizationService.Globalization.Translate("LastWeek");
                    break;
                case TimePeriod.Monthly:
                    OnePeriodBefore = LocalizationService.Globalization.Translate("LastMonth");
                    break;
                case TimePeriod.OnePeriod:
                    OnePeriodBefore = LocalizationService.Globalization.Translate("Yesterday");
                    break;
                case TimePeriod.Daily:
                    OnePeriodBefore = LocalizationService.Globalization.Translate("Yesterday");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // MinimumAmount is inclusive. A null MaximumAmount leaves the range unbounded above.
            bool IsInMaxMinValue(decimal d) => d >= Campaign.MinimumAmount && d <= (Campaign.MaximumAmount ?? decimal.MaxValue);
            // A null PointCost counts as 1. Every sample amount below is a multiple of this value.
            var pointCost = Campaign.PointCost ?? 1m;

           

            // Counts coupons for two equal amounts d, which appear as the sample's left and right
            // values. With b false, Rational pools the two amounts into one sum. With b true, they
            // are kept separate, and CalculateGainsInOnlyActivePeriod can drop the first one.
            Func<decimal, bool, decimal> calculateCouponCount = (d, b) =>
            {
                // An amount outside the campaign range, or below 0.1, earns nothing in either
                // part.
                if (!IsInMaxMinValue(d) || d < 0.1m) return 0;
                // With gains limited to the active period, b zeroes the earlier part so only
                // currentAmount counts.
                var amountToUseForOnlySameDay = Campaign.CalculateGainsInOnlyActivePeriod && b ? 0 : d;
                // When ReceiptUpperLimit is set, both parts are capped at it.
                var amount = Math.Min(amountToUseForOnlySameDay, Campaign.ReceiptUpperLimit ?? decimal.MaxValue);
                var currentAmount = Math.Min(d, Campaign.ReceiptUpperLimit ?? decimal.MaxValue);

                int gainCouponCount;

                // Worked example with PointCost 10, a Weekly period and no limits, at d = 5.
                // Rational gives (5+5)/10 = 1 with b false, and 0+0 = 0 with b true.
                // IntegerRational gives 0. Any other gain type gives 0 here and 2 at d = 10. The
                // cast to int drops any fraction.
                switch ((PointGainType)Campaign.GainType)
                {
                    case PointGainType.Rational:
                        // A OnePeriod campaign pools the two parts even when b is true.
                        if ((TimePeriod)Campaign.Period == TimePeriod.OnePeriod || !b) gainCouponCount = (int)((amount + currentAmount) / pointCost);
                        else gainCouponCount = (int)(amount / pointCost) + (int)(currentAmount / pointCost);
                        break;
                    case PointGainType.IntegerRational:
                        gainCouponCount = (int)(amount / pointCost) + (int)(currentAmount / pointCost);
                        break;
                    default:
                        // Other gain types earn at most one coupon per part, so at most 2 whatever
                        // the amount.
                        gainCouponCount = (amount >= pointCost ? 1 : 0) + (currentAmount >= pointCost ? 1 : 0);
                        break;
                }

                return gainCouponCount;
            };

            // The first grid uses b false, with amounts of half and one point cost. Both samples
            // are evaluated during construction.
            FirstGridItems = new List<CalculationSample>
            {
                new CalculationSample(pointCost / 2, pointCost / 2, () => (int)(calculateCouponCount.Invoke(pointCost / 2, false))),
                new CalculationSample(pointCost, pointCost, () => (int)calculateCouponCount.Invoke(pointCost, false)),
            };
            // The second grid keeps the parts separate and steps through 0.5, 1, 1.5 and 2 times
            // the point cost.
            SecondGridItems = new List<CalculationSample>
            {
                new CalculationSample(pointCost / 2, pointCost / 2, () => (int)calculateCouponCount.Invoke(pointCost / 2, true)),
                new CalculationSample(pointCost, pointCost, () => (int)calculateCouponCount.Invoke(pointCost, true)),
                new CalculationSample(pointCost * 1.5m, pointCost * 1.5m, () => (int)calculateCouponCount.Invoke(pointCost * 1.5m, true)),
                new CalculationSample(pointCost * 2, pointCost * 2, () => (int)calculateCouponCount.Invoke(pointCost * 2, true)),
            };

            // Example: with a limit of 20 and PointCost 10 under Rational, outside OnePeriod, the
            // extra sample at 40 caps each part to 20 and shows 2 + 2 = 4, provided 40 lies within
            // the amount range.
            if (Campaign.ReceiptUpperLimit != null)
            {
                var upperLimit = Campaign.ReceiptUpperLimit.Value;
                // Concat wraps the existing list lazily. SecondGridItems is assigned a second time
                // here, which raises a second notification.
                SecondGridItems = SecondGridItems.Concat(new[]
                {
                    new CalculationSample(upperLimit * 2, upperLimit * 2, () => (int) calculateCouponCount.Invoke(upperLimit * 2, true))
                });
            };
        }

        #endregion

        #region properties

        private ObservableCampaign _campaign;
        public ObservableCampaign Campaign
        {
            get => _campaign;
            set
            {
                _campaign = value;
                OnPropertyChanged();
            }
        }

        private IEnumerable<CalculationSample> _firstGridItems;
        public IEnumerable<CalculationSample> FirstGridItems
        {
            get => _firstGridItems;
            set
            {
                _firstGridItems = value;
                OnPropertyChanged();
            }
        }

        private string _onePeriodBefore;
        public string OnePeriodBefore
        {
            get => _onePeriodBefore;
            set
            {
                _onePeriodBefore = value;
                OnPropertyChanged();
            }
        }

        private IEnumerable<CalculationSample> _secondGridItems;

        public IEnumerable<CalculationSample> SecondGridItems
        {
            get => _secondGridItems;
            set
            {
                _secondGridItems = value;
                OnPropertyChanged();
            }
        }

        #endregion
    }

    /// <summary>
    /// One row of a sample grid: two amounts and the coupon result, held as display strings that
    /// never change after construction.
    /// </summary>
    public class CalculationSample
    {
        public CalculationSample()
        {
            LeftValue = "50";
            RightValue = "50";
            ResultValue = "0";
        }

        public CalculationSample(string leftValue, string rightValue, string resultValue)
        {
            LeftValue = leftValue;
            RightValue = rightValue;
            ResultValue = resultValue;
        }

        public CalculationSample(decimal leftValue, decimal rightValue, decimal resultValue)
        {
            // Amounts show two decimals, so 5m becomes "5.00". The result shows no decimals.
            LeftValue = leftValue.ToString("0.00");
            RightValue = rightValue.ToString("0.00");
            ResultValue = resultValue.ToString("0");
        }

        public CalculationSample(decimal leftValue, decimal rightValue, Func<decimal> resultFunc)
        {
            LeftValue = leftValue.ToString("0.00");
            RightValue = rightValue.ToString("0.00");
            // resultFunc runs once, here, so the text does not follow later campaign changes
            // unless Refresh builds new samples.
            ResultValue = resultFunc().ToString("0");
        }

        public string LeftValue { get; private set; }
        public string RightValue { get; private set; }
        public string ResultValue { get; private set; }
    }
}
