/*
 * Wraps a CouponData entity so that its fields can be bound and edited through change-notifying
 * properties. Each getter reads straight from the Entity held by the Observable<CouponData> base.
 * Each setter returns early when the new value equals the stored one. Otherwise it writes the
 * value into Entity and then calls OnPropertyChanged with the property's name as a string literal.
 * That literal matches the property name, so renaming a property means renaming the string too.
 */
using Models;
using Apollo.Properties;
using System;
using System.ComponentModel.DataAnnotations;

namespace Apollo.Observables
{
    public class ObservableCouponData : Observable<CouponData>
    {
        /// <summary>
        /// Passes the entity to the base, which exposes it as Entity; the constructor makes no
        /// copy, so every property below reads and writes that object.
        /// </summary>
        public ObservableCouponData(CouponData entity)
            : base(entity)
        {
        }

        public int CampaignId
        {
            get { return Entity.CampaignId; }
            set
            {
                // This is the pattern for every setter in this class: object.Equals boxes both
                // ints and compares them by value, so assigning 5 over a stored 5 returns before
                // any write or notification, and bound views are not refreshed for nothing.
                if (Equals(Entity.CampaignId, value))
                    return;

                Entity.CampaignId = value;
                
                // The entity is written before the notification, so a listener that reads
                // CampaignId in its handler already gets the new value; swapping the two steps
                // would hand it the old one.
                OnPropertyChanged("CampaignId");
            }
        }
        public int? CouponVisualId
        {
            get { return Entity.CouponVisualId; }
            set
            {
                // For a nullable int, object.Equals treats two nulls as equal and null against a
                // number as different, so clearing an already empty id raises nothing, while going
                // from 3 to null raises a change.
                if (Equals(Entity.CouponVisualId, value))
                    return;

                Entity.CouponVisualId = value;
                
                OnPropertyChanged("CouponVisualId");
            }
        }
        public string CampaignName
        {
            get { return Entity.CampaignName; }
            set
            {
                // Strings compare by content and case-sensitively, so a new "Spring" instance over
                // a stored "Spring" is skipped, while "spring" counts as a change; null and an
                // empty string also count as different.
                if (Equals(Entity.CampaignName, value))
                    return;

                Entity.CampaignName = value;
                
                OnPropertyChanged("CampaignName");
            }
        }

        /// <summary>
        /// The three Show...OnCoupon flags are independent, and setting one notifies only its own
        /// name, so a view that derives something from several of them must listen to each name.
        /// </summary>
        public bool ShowPhoneNumberOnCoupon
        {
            get { return Entity.ShowPhoneNumberOnCoupon; }
            set
            {
                if (Equals(Entity.ShowPhoneNumberOnCoupon, value))
                    return;

                Entity.ShowPhoneNumberOnCoupon = value;
                
                OnPropertyChanged("ShowPhoneNumberOnCoupon");
            }
        }

        
        public bool ShowCardNumberOnCoupon
        {
            get { return Entity.ShowCardNumberOnCoupon; }
            set
            {
                if (Equals(Entity.ShowCardNumberOnCoupon, value))
                    return;

                Entity.ShowCardNumberOnCoupon = value;
                
                OnPropertyChanged("ShowCardNumberOnCoupon");
            }
        }

        public bool ShowBirthdateOnCoupon
        {
            get { return Entity.ShowBirthdateOnCoupon; }
            set
            {
                if (Equals(Entity.ShowBirthdateOnCoupon, value))
                    return;

                Entity.ShowBirthdateOnCoupon = value;
                
                OnPropertyChanged("ShowBirthdateOnCoupon");
            }
        }

        public int CouponCount
        {
            get { return Entity.CouponCount; }
            set
            {
                // No range check is made, so zero or negative counts are stored and announced like
                // any other value.
                if (Equals(Entity.CouponCount, value))
                    return;

                Entity.CouponCount = value;
                
                OnPropertyChanged("CouponCount");
            }
        }
        public string CouponHeader
        {
            get { return Entity.CouponHeader; }
            set
            {
                if (Equals(Entity.CouponHeader, value))
                    return;

                Entity.CouponHeader = value;
                
                OnPropertyChanged("CouponHeader");
            }
        }
        public int CouponNumber
        {
            get { return Entity.CouponNumber; }
            set
            {
                // CouponNumber, CouponRevokeId and GiftId are plain ints passed through unchanged;
                // this wrapper does not check that they refer to existing records.
                if (Equals(Entity.CouponNumber, value))
                    return;

                Entity.CouponNumber = value;
                
                OnPropertyChanged("CouponNumber");
            }
        }
        public int CouponRevokeId
        {
            get { return Entity.CouponRevokeId; }
            set
            {
                if (Equals(Entity.CouponRevokeId, value))
                    return;

                Entity.CouponRevokeId = value;
                
                OnPropertyChanged("CouponRevokeId");
            }
        }
        public string CreatedBy 
        {
            get { return Entity.CreatedBy; }
            set
            {
                if (Equals(Entity.CreatedBy, value))
                    return;

                Entity.CreatedBy = value;
                
                OnPropertyChanged("CreatedBy");
            }
        }
        public DateTime CreatedDateTime
        {
            get { return Entity.CreatedDateTime; }
            set
            {
                // DateTime equality compares ticks only, so a value with the same clock reading
                // but a different Kind, for example local against UTC, is treated as unchanged and
                // is not written.
                if (Equals(Entity.CreatedDateTime, value))
                    return;

                Entity.CreatedDateTime = value;
                
                OnPropertyChanged("CreatedDateTime");
            }
        }
        public string CustomSerialNumber
        {
            get { return Entity.CustomSerialNumber; }
            set
            {
                if (Equals(Entity.CustomSerialNumber, value))
                    return;

                Entity.CustomSerialNumber = value;
                
                OnPropertyChanged("CustomSerialNumber");
            }
        }
        public string FooterImageURI
        {
            get { return Entity.FooterImageURI; }
            set
            {
                // The URI is kept as a raw string with no parsing, so any text, including an empty
                // one, is stored.
                if (Equals(Entity.FooterImageURI, value))
                    return;

                Entity.FooterImageURI = value;
                
                OnPropertyChanged("FooterImageURI");
            }
        }
        public string GiftCustomField1Title
        {
            get { return Entity.GiftCustomField1Title; }
            set
            {
                // The two gift custom fields are title/value pairs held as four separate
                // properties; changing a title does not notify its value, and the reverse holds
                // too.
                if(Equals(Entity.GiftCustomField1Title, value))
                    return;

                Entity.GiftCustomField1Title = value;
                
                OnPropertyChanged("GiftCustomField1Title");
            }
        }
        public string GiftCustomField1Value
        {
            get { return Entity.GiftCustomField1Value; }
            set
            {
                if (Equals(Entity.GiftCustomField1Value, value))
                    return;

                Entity.GiftCustomField1Value = value;
                
                OnPropertyChanged("GiftCustomField1Value");
            }
        }
        public string GiftCustomField2Title
        {
            get { return Entity.GiftCustomField2Title; }
            set
            {
                if (Equals(Entity.GiftCustomField2Title, value))
                    return;

                Entity.GiftCustomField2Title = value;
                
                OnPropertyChanged("GiftCustomField2Title");
            }
        }
        public string GiftCustomField2Value
        {
            get { return Entity.GiftCustomField2Value; }
            set
            {
                if (Equals(Entity.GiftCustomField2Value, value))
                    return;

                Entity.GiftCustomField2Value = value;
                
                OnPropertyChanged("GiftCustomField2Value");
            }
        }
        public int GiftId
        {
            get { return Entity.GiftId; }
            set
            {
                if (Equals(Entity.GiftId, value))
                    return;

                Entity.GiftId = value;
                
                OnPropertyChanged("GiftId");
            }
        }
        public string GiftName
        {
            get { return Entity.GiftName; }
            set
            {
                if (Equals(Entity.GiftName, value))
                    return;

                Entity.GiftName = value;
                
                OnPropertyChanged("GiftName");
            }
        }
        public string MallCode
        {
            get { return Entity.MallCode; }
            set
            {
                if (Equals(Entity.MallCode, value))
                    return;

                Entity.MallCode = value;
                
                OnPropertyChanged("MallCode");
            }
        }
        public string MemberMobilePhone
        {
            get { return Entity.MemberMobilePhone; }
            set
            {
                if (Equals(Entity.MemberMobilePhone, value))
                    return;

                Entity.MemberMobilePhone = value;
                
                OnPropertyChanged("MemberMobilePhone");
            }
        }
        public decimal Points
        {
            get { return Entity.Points; }
            set
            {
                // Decimal equality is numeric, so 10.0m over a stored 10.00m counts as unchanged;
                // the entity keeps 10.00, and a view that formats by scale keeps showing the old
                // digits.
                if (Equals(Entity.Points, value))
                    return;

                Entity.Points = value;
                
                OnPropertyChanged("Points");
            }
        }
        public string Terms
        {
            get { return Entity.Terms; }
            set
            {
                if (Equals(Entity.Terms, value))
                    return;

                Entity.Terms = value;
                
                OnPropertyChanged("Terms");
            }
        }
        public CampaignType Type
        {
            get { return Entity.Type; }
            set
            {
                // The enum is boxed and compared by its underlying value, so assigning the current
                // CampaignType member does nothing, while a number outside the defined members is
                // stored without complaint.
                if (Equals(Entity.Type, value))
                    return;

                Entity.Type = value;
                
                OnPropertyChanged("Type");
            }
        }
        public DateTime? ExpiryDate
        {
            get { return Entity.ExpiryDate; }
            set
            {
                // For a nullable date, null over null is skipped, and two dates with equal ticks
                // count as equal whatever their Kind.
                if (Equals(Entity.ExpiryDate, value))
                    return;

                Entity.ExpiryDate = value;
                
                OnPropertyChanged("ExpiryDate");
            }
        }
        public DateTime? ApprovalDate
        {
            get { return Entity.ApprovalDate; }
            set
            {
                // This uses the lifted == operator instead of object.Equals, but for DateTime?
                // both give the same result: null equals null, null differs from any date, and two
                // dates compare by ticks.
                if (Entity.ApprovalDate == value)
                    return;
                Entity.ApprovalDate = value;
                OnPropertyChanged("ApprovalDate");
            }
        }

        public decimal RemainingPoints
        {
            get { return Entity.RemainingPoints; }
            set
            {
                // RemainingPoints is held apart from Points, and setting either one does not
                // notify the other, so a view that shows both gets separate updates.
                if (Equals(Entity.RemainingPoints, value))
                {
                    return;
                }

                Entity.RemainingPoints = value;
                OnPropertyChanged("RemainingPoints");
            }
        }
    }
}
