/*
 * Wraps a Gift entity so a UI can bind to it: each property reads straight from Entity and, on
 * write, stores the new value and raises a change notification only when the value actually
 * differs. Most members pass values through, but ExpirationType and ExpirationDay work as a pair,
 * converting the stored expiration between a day count and a formatted date when the type changes.
 * Validate adds one gift-specific rule on top of the base validation: a Troy gift whose gain type
 * is MarketPrice needs a positive MarketPrice. The entity given to the constructor is the only
 * backing store, so every write lands on it at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using Models;

namespace Apollo.Observables
{
	/// <summary>
	/// Each setter follows one pattern: compare with Equals against the entity's current value and
	/// return early on a match, so bindings get no redundant PropertyChanged; otherwise assign and
	/// notify by nameof.
	/// </summary>
	public class ObservableGift : Observable<Gift>
	{
		public ObservableGift(Gift entity) : base(entity)
		{
		}

		public bool CouponPrintingConfirmation
		{
			get => Entity.CouponPrintingConfirmation;
			set
			{
				if (Equals(Entity.CouponPrintingConfirmation, value))
					return;

				Entity.CouponPrintingConfirmation = value;

				OnPropertyChanged(nameof(CouponPrintingConfirmation));
			}
		}

		public int? AvailableStock
		{
			get => Entity.AvailableStock;
			set
			{
				if (Equals(Entity.AvailableStock, value))
					return;

				Entity.AvailableStock = value;

				OnPropertyChanged(nameof(AvailableStock));
			}
		}

		/// <summary>
		/// Required can never fail on a non-nullable int, so the Range rule is what rejects an
		/// unset CampaignId: 0 or any negative value falls outside 1..int.MaxValue.
		/// </summary>
		[Required] [Range(1, int.MaxValue)]
		public int CampaignId
		{
			get => Entity.CampaignId;
			set
			{
				if (Equals(Entity.CampaignId, value))
					return;

				Entity.CampaignId = value;

				OnPropertyChanged(nameof(CampaignId));
			}
		}

		public string CreatedBy
		{
			get => Entity.CreatedBy;
			set
			{
				if (Equals(Entity.CreatedBy, value))
					return;

				Entity.CreatedBy = value;

				OnPropertyChanged(nameof(CreatedBy));
			}
		}

		public DateTime CreatedDateTime
		{
			get => Entity.CreatedDateTime;
			set
			{
				if (Equals(Entity.CreatedDateTime, value))
					return;

				Entity.CreatedDateTime = value;

				OnPropertyChanged(nameof(CreatedDateTime));
			}
		}
		
		public DateTime? UpdatedDateTime
		{
			get => Entity.UpdatedDateTime;
			set
			{
				if (Equals(Entity.UpdatedDateTime, value))
					return;

				Entity.UpdatedDateTime = value;

				OnPropertyChanged(nameof(UpdatedDateTime));
			}
		}

		[MaxLength(50)]
		public string CustomField1Title
		{
			get => Entity.CustomField1Title;
			set
			{
				if (Equals(Entity.CustomField1Title, value))
					return;

				Entity.CustomField1Title = value;

				OnPropertyChanged(nameof(CustomField1Title));
			}
		}

		[MaxLength(250)]
		public string CustomField1Value
		{
			get => Entity.CustomField1Value;
			set
			{
				if (Equals(Entity.CustomField1Value, value))
					return;

				Entity.CustomField1Value = value;

				OnPropertyChanged(nameof(CustomField1Value));
			}
		}

		[MaxLength(50)]
		public string CustomField2Title
		{
			get => Entity.CustomField2Title;
			set
			{
				if (Equals(Entity.CustomField2Title, value))
					return;

				Entity.CustomField2Title = value;

				OnPropertyChanged(nameof(CustomField2Title));
			}
		}

		[MaxLength(250)]
		public string CustomField2Value
		{
			get => Entity.CustomField2Value;
			set
			{
				if (Equals(Entity.CustomField2Value, value))
					return;

				Entity.CustomField2Value = value;

				OnPropertyChanged(nameof(CustomField2Value));
			}
		}

		public int? GivenStock
		{
			get => Entity.GivenStock;
			set
			{
				if (Equals(Entity.GivenStock, value))
					return;

				Entity.GivenStock = value;

				OnPropertyChanged(nameof(GivenStock));
			}
		}

		public int Id
		{
			get => Entity.Id;
			set
			{
				if (Equals(Entity.Id, value))
					return;

				Entity.Id = value;

				OnPropertyChanged(nameof(Id));
			}
		}

		public bool IsActive
		{
			get => Entity.IsActive;
			set
			{
				if (Equals(Entity.IsActive, value))
					return;

				Entity.IsActive = value;

				OnPropertyChanged(nameof(IsActive));
			}
		}

		[Required]
		public string Name
		{
			get => Entity.Name;
			set
			{
				if (Equals(Entity.Name, value))
					return;

				Entity.Name = value;

				OnPropertyChanged(nameof(Name));
			}
		}
		
		/// <summary>
		/// Required can never fail on a non-nullable decimal, so a Points value of 0 passes these
		/// annotations.
		/// </summary>
		[Required]
		public decimal Points
		{
			get => Entity.Points;
			set
			{
				if (Equals(Entity.Points, value))
					return;
				
				Entity.Points = value;

				OnPropertyChanged(nameof(Points));
			}
		}
		
		public int? StockCount
		{
			get => Entity.StockCount;
			set
			{
				if (Equals(Entity.StockCount, value))
					return;
				
				Entity.StockCount = value;

				OnPropertyChanged(nameof(StockCount));
			}
		}
		
		public int? TodayAvailableQuantity
		{
			get => Entity.TodayAvailableQuantity;
			set
			{
				if (Equals(Entity.TodayAvailableQuantity, value))
					return;
				
				Entity.TodayAvailableQuantity = value;

				OnPropertyChanged(nameof(TodayAvailableQuantity));
			}
		}
		
		public int? VisualId
		{
			get => Entity.VisualId;
			set
			{
				if (Equals(Entity.VisualId, value))
					return;

				Entity.VisualId = value;

				OnPropertyChanged(nameof(VisualId));
			}
		}

		/// <summary>
		/// Each read builds a new ObservableList around Entity.Tags, so two reads give distinct
		/// instances. The setter stores value.ToList(), a separate List, so value must not be null,
		/// and later changes to the passed ObservableList do not reach the entity.
		/// </summary>
		public ObservableList<Tag> Tags
		{
			get => new(Entity.Tags);
			set 
			{
				if (Equals(new ObservableList<Tag>(Entity.Tags), value))
					return;
				
				Entity.Tags = value.ToList();

				OnPropertyChanged(nameof(Tags));
			}
		}
		
		public int ExpirationType
		{
			get => Entity.ExpirationType;
			set
			{
				if (Equals(Entity.ExpirationType, value))
					return;

				// The new type is stored before the switch so the ExpirationDay getter and setter
				// called below already see it and format accordingly.
				Entity.ExpirationType = value;
				
				// Converts the current ExpirationDay into the form the new type expects; a value
				// that fails to parse is left as it is.
				switch (value)
				{
					case (int)Models.ExpirationType.RalativeDay:
					{
						// Turns a date into whole days counted from this moment yesterday: a date
						// at midnight five days ahead, read at noon today, lies 5 days 12 hours
						// after yesterday's noon, so "5" is stored.
						if (DateTime.TryParse(ExpirationDay, out var date))
							ExpirationDay = date.Subtract(DateTime.Now.AddDays(-1)).Days.ToString();
						break;
					}
					case (int)Models.ExpirationType.ExactDay:
					{
						// Turns a day count into the date that many days from now, so "3" becomes
						// today plus three days in yyyy.MM.d form; the ExpirationDay setter then
						// parses that string again under the ExactDay rules.
						if (int.TryParse(ExpirationDay, out var day))
							ExpirationDay = DateTime.Now.AddDays(day).ToString("yyyy.MM.d");
						break;
					}
					// Any other type has no expiration day, so it is cleared; this goes through
					// the setter and raises its own notification.
					default:
						ExpirationDay = null;
						break;
				}

				// Raised after any ExpirationDay change made above, so listeners see ExpirationDay
				// update first.
				OnPropertyChanged(nameof(ExpirationType));
			}
		}

		/// <summary>
		/// The yyyy.MM.d form is at most 10 characters (4+1+2+1+2), which fits this limit.
		/// </summary>
		[MaxLength(10)]
		public string ExpirationDay
		{
			// For ExactDay, a parseable stored value is reformatted as yyyy.MM.d on read; for
			// other types, or when parsing fails, the raw stored string is returned.
			get => ExpirationType == (int)Models.ExpirationType.ExactDay && DateTime.TryParse(Entity.ExpirationDay, out var result)
				? result.ToString("yyyy.MM.d")
				: Entity.ExpirationDay;
			set
			{
				// Compares with the raw stored string, not the reformatted getter result.
				if (Equals(Entity.ExpirationDay, value))
					return;

				// ExactDay values are normalized to yyyy.MM.d before storing. The first attempt
				// reads the text before the first whitespace as an invariant-culture M/d/yyyy
				// date, so a value with a trailing time still matches; then culture-dependent
				// TryParse is tried. If both fail, including for null, nothing is stored and no
				// notification is raised.
				if (ExpirationType == (int)Models.ExpirationType.ExactDay)
				{
					if (DateTime.TryParseExact(value?.Split()[0], "M/d/yyyy", CultureInfo.InvariantCulture,
						DateTimeStyles.None, out var result1))
					{
						Entity.ExpirationDay = result1.ToString("yyyy.MM.d");
						OnPropertyChanged(nameof(ExpirationDay));
					}
					else if (DateTime.TryParse(value, out var result2))
					{
						Entity.ExpirationDay = result2.ToString("yyyy.MM.d");
						OnPropertyChanged(nameof(ExpirationDay));
					}
				}
				else
				{
					// Types other than ExactDay store the string as given, such as a day count for
					// RalativeDay, or null.
					Entity.ExpirationDay = value;
					OnPropertyChanged(nameof(ExpirationDay));
				}
			}
		}
		
		public bool AutomaticRevokeUnapprovedCouponOnExpire
		{
			get => Entity.AutomaticRevokeUnapprovedCouponOnExpire;
			set
			{
				if (Equals(Entity.AutomaticRevokeUnapprovedCouponOnExpire, value))
					return;
				
				Entity.AutomaticRevokeUnapprovedCouponOnExpire = value;

				OnPropertyChanged(nameof(AutomaticRevokeUnapprovedCouponOnExpire));
			}
		}
		
		public string Details
		{
			get => Entity.Details;
			set
			{
				if (Equals(Entity.Details, value))
					return;
				
				Entity.Details = value;

				OnPropertyChanged(nameof(Details));
			}
		}
		
		public Guid? MemberFilterId
		{
			get => Entity.MemberFilterId;
			set
			{
				if (Equals(Entity.MemberFilterId, value))
					return;
				
				Entity.MemberFilterId = value;

				OnPropertyChanged(nameof(MemberFilterId));
			}
		}
		
		public string ShortName
		{
			get => Entity.ShortName;
			set
			{
				if (Equals(Entity.ShortName, value))
					return;
				
				Entity.ShortName = value;

				OnPropertyChanged(nameof(ShortName));
			}
		}
		
		public string CouponTerms
		{
			get => Entity.CouponTerms;
			set
			{
				if (Equals(Entity.CouponTerms, value))
					return;
				
				Entity.CouponTerms = value;

				OnPropertyChanged(nameof(CouponTerms));
			}
		}
		
		public int IntegrationVisibilityOrder
		{
			get => Entity.IntegrationVisibilityOrder;
			set
			{
				if (Equals(Entity.IntegrationVisibilityOrder, value))
					return;
				
				Entity.IntegrationVisibilityOrder = value;

				OnPropertyChanged(nameof(IntegrationVisibilityOrder));
			}
		}
		
		public decimal? MarketPrice
		{
			get => Entity.MarketPrice;
			set
			{
				if (Equals(Entity.MarketPrice, value))
					return;

				Validate();
				Entity.MarketPrice = value;
				OnPropertyChanged(nameof(MarketPrice));
			}
		}

		public bool ReusableSerialNumber
		{
			get => Entity.ReusableSerialNumber;
			set
			{
				if (Equals(Entity.ReusableSerialNumber, value))
					return;
				
				Entity.ReusableSerialNumber = value;

				OnPropertyChanged(nameof(ReusableSerialNumber));
			}
		}
		
		public int BoostMultiplier
		{
			get => Entity.BoostMultiplier;
			set
			{
				if (Equals(Entity.BoostMultiplier, value))
					return;
				
				Entity.BoostMultiplier = value;

				OnPropertyChanged(nameof(BoostMultiplier));
			}
		}
		
		public int? TodayGivenStock
		{
			get => Entity.TodayGivenStock;
			set
			{
				if (Equals(Entity.TodayGivenStock, value))
					return;
				
				Entity.TodayGivenStock = value;

				OnPropertyChanged(nameof(TodayGivenStock));
			}
		}
		
		public DateTime? ActivationStartDateTime
		{
			get => Entity.ActivationStartDateTime;
			set
			{
				if (Equals(Entity.ActivationStartDateTime, value))
					return;
				
				Entity.ActivationStartDateTime = value;

				OnPropertyChanged(nameof(ActivationStartDateTime));
			}
		}
		
		public DateTime? ActivationEndDateTime
		{
			get => Entity.ActivationEndDateTime;
			set
			{
				if (Equals(Entity.ActivationEndDateTime, value))
					return;
				
				Entity.ActivationEndDateTime = value;

				OnPropertyChanged(nameof(ActivationEndDateTime));
			}
		}
		
		public int ActivationType
		{
			get => Entity.ActivationType;
			set
			{
				if (Equals(Entity.ActivationType, value))
					return;
				
				Entity.ActivationType = value;

				OnPropertyChanged(nameof(ActivationType));
			}
		}
		
		public bool ManualActivationStatus
		{
			get => Entity.ManualActivationStatus;
			set
			{
				if (Equals(Entity.ManualActivationStatus, value))
					return;
				
				Entity.ManualActivationStatus = value;

				OnPropertyChanged(nameof(ManualActivationStatus));
			}
		}
		
		public int Type
		{
			get => Entity.Type;
			set
			{
				if (Equals(Entity.Type, value))
					return;
				
				Validate();
				Entity.Type = value;

				OnPropertyChanged(nameof(Type));
			}
		}
		
		public int TroyGainType
		{
			get => Entity.TroyGainType;
			set
			{
				if (Equals(Entity.TroyGainType, value))
					return;
				
				Validate();
				Entity.TroyGainType = value;

				OnPropertyChanged(nameof(TroyGainType));
			}
		}
		
		public int? DetailImageVisualId
		{
			get => Entity.DetailImageVisualId;
			set
			{
				if (Equals(Entity.DetailImageVisualId, value))
					return;
				
				Entity.DetailImageVisualId = value;

				OnPropertyChanged(nameof(DetailImageVisualId));
			}
		}
		
		public int CustomSerialNumberDistributionType
		{
			get => Entity.CustomSerialNumberDistributionType;
			set
			{
				if (Equals(Entity.CustomSerialNumberDistributionType, value))
					return;
				
				Entity.CustomSerialNumberDistributionType = value;

				OnPropertyChanged(nameof(CustomSerialNumberDistributionType));
			}
		}
		
		/// <summary>
		/// Rebuilds the error set on each call: existing errors are cleared, the base validation
		/// runs, then the Troy/MarketPrice rule is checked under the shared Lock. The base's
		/// ValidationContext is returned unchanged, so the extra rule shows only through the
		/// recorded errors.
		/// </summary>
		public override ValidationContext Validate()
		{
			ClearErrors();
			
			var validationContext = base.Validate();
			
			lock (Lock)
			{
				if (Type == (int)GiftType.Troy && TroyGainType == (int)GiftTroyGainType.MarketPrice)
				{
					// A missing MarketPrice counts as 0, so null, 0 and negative prices all record
					// "RequiredField" against MarketPrice, while 0.01 passes.
					if ((MarketPrice ?? 0) <= 0)
						AddToErrors(nameof(MarketPrice), new List<string> {"RequiredField"});
				}
			}

			return validationContext;
		}
	}
}
