/*
 * Wraps a Shop entity for data binding. Most properties pass straight through to Entity, and their
 * setters notify only on a real change. A few setters reshape their input first: BoardName strips
 * separators and can also set CompanyName, and Phone keeps digits only. The receipt-amount getters
 * fall back to the current mall's defaults from State when the shop has none. TransactionTypeEnum
 * decides whether BoardName drives CompanyName, so TransactionType should be set before BoardName.
 */
using Apollo.Annotations;
using Models;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Apollo.Observables
{
    /// <summary>
    /// ObservableClass for Shop
    /// </summary>
    public class ObservableShop : Observable<Shop>
    {
        public ObservableShop(Shop entity) : base(entity)
        {
        }

        [Required]
        [MaxLength(50)]
        public string BoardName
        {
            get { return Entity.BoardName; }
            set
            {
                // Commas and semicolons are removed, so "Cafe, Bar;" becomes "Cafe Bar". Null and
                // empty values pass through unchanged. The comparison runs on the cleaned value,
                // so setting "Cafe, Bar;" when "Cafe Bar" is stored returns early.
                var cleanedValue = !string.IsNullOrEmpty(value) ? string.Concat(value.Where(x => !x.Equals(',') && !x.Equals(';'))) : value;
                if (object.Equals(Entity.BoardName, cleanedValue)) return;
                Entity.BoardName = cleanedValue;
                // Unless the shop is a QR code shop, CompanyName follows the cleaned board name,
                // which raises its own change notice before the one for BoardName.
                if (TransactionTypeEnum != Models.TransactionType.QrCode)
                    CompanyName = cleanedValue;
                OnPropertyChanged();
            }
        }

        [Required]
        [MaxLength(150)]
        public string CompanyName
        {
            get { return Entity.CompanyName; }
            set
            {
                if (object.Equals(Entity.CompanyName, value)) return;
                Entity.CompanyName = value;
                OnPropertyChanged();
            }
        }

        public string CreatedBy
        {
            get { return Entity.CreatedBy; }
            set
            {
                if (object.Equals(Entity.CreatedBy, value)) return;
                Entity.CreatedBy = value;
                OnPropertyChanged();
            }
        }

        public DateTime CreatedDateTime
        {
            get { return Entity.CreatedDateTime; }
            set
            {
                if (object.Equals(Entity.CreatedDateTime, value)) return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged();
            }
        }

        public DateTime? UpdatedDateTime
        {
            get { return Entity.UpdatedDateTime; }
            set
            {
                if (object.Equals(Entity.UpdatedDateTime, value)) return;
                Entity.UpdatedDateTime = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Trims the stored board name, and stays null when BoardName is null. It has no setter and
        /// gets no change notice of its own here.
        /// </summary>
        public string DisplayName => BoardName?.Trim();

        public bool IsActive
        {
            get { return Entity.IsActive; }
            set
            {
                if (object.Equals(Entity.IsActive, value)) return;
                Entity.IsActive = value;
                OnPropertyChanged();
            }
        }

        [NotNull]
        [Required]
        [MaxLength(10)]
        public string MallCode
        {
            get { return Entity.MallCode; }
            set
            {
                if (object.Equals(Entity.MallCode, value)) return;
                Entity.MallCode = value;
                OnPropertyChanged();
            }
        }

        public string Location
        {
            get { return Entity.Location; }
            set
            {
                if (object.Equals(Entity.Location, value)) return;
                Entity.Location = value;
                OnPropertyChanged();
            }
        }

        [MaxLength(15)]
        public string Phone
        {
            get { return Entity.Phone; }
            set
            {
                // Only digits are kept; for example "+90 (212) 555-01" becomes "9021255501". A
                // null value clears the phone.
                var digitsOnly = value == null ? null : string.Concat(value.Where(char.IsDigit));
                // An empty string yields an empty string, not null, so "" and null stay distinct.
                // A value with no digits, such as "n/a", also becomes "".
                if (object.Equals(Entity.Phone, digitsOnly)) return;
                Entity.Phone = digitsOnly;
                OnPropertyChanged();
            }
        }

        [MaxLength(150)]
        [RegularExpression(@"^[a-zA-Z0-9_\.-]+@([a-zA-Z0-9-]+\.)+[a-zA-Z]{2,6}$", ErrorMessage = "IsNotValid")]
        public string EMail
        {
            get { return Entity.EMail; }
            set
            {
                if (object.Equals(Entity.EMail, value)) return;
                Entity.EMail = value;
                OnPropertyChanged();
            }
        }

        [MaxLength(150)]
        [RegularExpression(@"^((?:https?\:\/\/|www\.|.*[A-Z,a-z]\.)(?:[-a-z0-9]+\.)*[-a-z0-9]+.*)$", ErrorMessage = "IsNotValid")]
        public string Web
        {
            get { return Entity.Web; }
            set
            {
                if (object.Equals(Entity.Web, value)) return;
                Entity.Web = value;
                OnPropertyChanged();
            }
        }

        public int? LogoVisualId
        {
            get { return Entity.LogoVisualId; }
            set
            {
                if (object.Equals(Entity.LogoVisualId, value)) return;
                Entity.LogoVisualId = value;
                OnPropertyChanged();
            }
        }

        public int? BannerVisualId
        {
            get { return Entity.BannerVisualId; }
            set
            {
                if (object.Equals(Entity.BannerVisualId, value)) return;
                Entity.BannerVisualId = value;
                OnPropertyChanged();
            }
        }

        public int? DetailImageVisualId
        {
            get { return Entity.DetailImageVisualId; }
            set
            {
                if (object.Equals(Entity.DetailImageVisualId, value)) return;
                Entity.DetailImageVisualId = value;
                OnPropertyChanged();
            }
        }

        public int? FloorPlanVisualId
        {
            get { return Entity.FloorPlanVisualId; }
            set
            {
                if (object.Equals(Entity.FloorPlanVisualId, value)) return;
                Entity.FloorPlanVisualId = value;
                OnPropertyChanged();
            }
        }

        public int? NeighborShopsVisualId
        {
            get { return Entity.NeighborShopsVisualId; }
            set
            {
                if (object.Equals(Entity.NeighborShopsVisualId, value)) return;
                Entity.NeighborShopsVisualId = value;
                OnPropertyChanged();
            }
        }

        public DateTime? PassiveDate
        {
            get { return Entity.PassiveDate; }
            set
            {
                if (object.Equals(Entity.PassiveDate, value)) return;
                Entity.PassiveDate = value;
                OnPropertyChanged();
            }
        }

        public string PassivedBy
        {
            get { return Entity.PassivedBy; }
            set
            {
                if (object.Equals(Entity.PassivedBy, value)) return;
                Entity.PassivedBy = value;
                OnPropertyChanged();
            }
        }

        [Range(0, 10000000000000000)]
        public decimal? WarnReceiptAmount
        {
            // When the shop has no own amount, the mall default is returned. For example, if
            // Entity is null and the default is 5000, the getter returns 5000.
            get { return Entity.WarnReceiptAmount ?? State.CurrentMallInfo.DefaultWarnReceiptAmount; }
            set
            {
                // The check is against the entity's own value, not the fallback. With Entity null
                // and a default of 5000, setting 5000 still stores 5000 and notifies, fixing it
                // against later default changes. Setting null returns the shop to the default.
                if (object.Equals(Entity.WarnReceiptAmount, value)) return;
                Entity.WarnReceiptAmount = value;
                OnPropertyChanged();
            }
        }

        [Range(0, 10000000000000000)]
        public decimal? MaxReceiptAmount
        {
            // Same fallback rule as WarnReceiptAmount, using the mall's default maximum.
            get { return Entity.MaxReceiptAmount ?? State.CurrentMallInfo.DefaultMaxReceiptAmount; }
            set
            {
                if (object.Equals(Entity.MaxReceiptAmount, value)) return;
                Entity.MaxReceiptAmount = value;
                OnPropertyChanged();
            }
        }

        public ObservableList<Tag> Tags
        {
            get { return new ObservableList<Tag>(Entity.Tags); }
            set
            {
                if (object.Equals(new ObservableList<Tag>(Entity.Tags), value)) return;
                Entity.Tags = value.ToList();
                OnPropertyChanged();
            }
        }

        public ObservableList<Sector> Sectors
        {
            get { return new ObservableList<Sector>(Entity.Sectors); }
            set
            {
                // As with Tags, the check uses a new wrapper built from Entity.Sectors. An
                // accepted value is stored as a List copied by ToList.
                if (object.Equals(new ObservableList<Sector>(Entity.Sectors), value)) return;
                Entity.Sectors = value.ToList();
                OnPropertyChanged();
            }
        }

        public string[] SectorNames
        {
            get { return Entity.SectorNames; }
            set
            {
                // Arrays are compared by reference, and the array is stored as given, not copied.
                // Later edits to the caller's array therefore show up in the entity without a
                // notice.
                if (object.Equals(Entity.SectorNames, value)) return;
                Entity.SectorNames = value;
                OnPropertyChanged();
            }
        }

        public int? MaximumNumberOfReceiptsInADay
        {
            get { return Entity.MaximumNumberOfReceiptsInADay; }
            set
            {
                if (object.Equals(Entity.MaximumNumberOfReceiptsInADay, value)) return;
                Entity.MaximumNumberOfReceiptsInADay = value;
                OnPropertyChanged();
            }
        }

        public int TransactionType
        {
            get { return Entity.TransactionType; }
            set
            {
                // Changing this raises a notice for TransactionType only. TransactionTypeEnum
                // reads the same field, but no notice is raised for it here.
                if (object.Equals(Entity.TransactionType, value)) return;
                Entity.TransactionType = value;
                OnPropertyChanged();
            }
        }

        public TransactionType TransactionTypeEnum
        {
            // The cast never fails. An integer with no named TransactionType member gives an
            // unnamed enum value, which is not QrCode, so BoardName still drives CompanyName.
            get { return (TransactionType)Entity.TransactionType; }
        }

        public string Data
        {
            get { return Entity.Data; }
            set
            {
                if (object.Equals(Entity.Data, value)) return;
                Entity.Data = value;
                OnPropertyChanged();
            }
        }

        public int? VisibilityOrder
        {
            get { return Entity.VisibilityOrder; }
            set
            {
                if (object.Equals(Entity.VisibilityOrder, value)) return;
                Entity.VisibilityOrder = value;
                OnPropertyChanged();
            }
        }

        public string CustomVariable
        {
            get { return Entity.CustomVariable; }
            set
            {
                if (object.Equals(Entity.CustomVariable, value)) return;
                Entity.CustomVariable = value;
                OnPropertyChanged();
            }
        }

        public string TaxpayerIdNumber
        {
            get { return Entity.TaxpayerIdNumber; }
            set
            {
                if (object.Equals(Entity.TaxpayerIdNumber, value)) return;
                Entity.TaxpayerIdNumber = value;
                OnPropertyChanged();
            }
        }

        public string TerminalNumbers
        {
            get { return Entity.TerminalNumbers; }
            set
            {
                if (object.Equals(Entity.TerminalNumbers, value)) return;
                Entity.TerminalNumbers = value;
                OnPropertyChanged();
            }
        }
    }
}
