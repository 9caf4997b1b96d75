/*
 * Wraps a Member entity for data binding: each getter reads from Entity, and each setter returns
 * early on an unchanged value, otherwise writes Entity and calls OnPropertyChanged. Several
 * setters clean their input before storing it (phone and ID digits, title-cased names, folded
 * e-mail, date-only birth date, parsed form number). The unchanged check therefore decides whether
 * a notification fires, and it sometimes compares the raw input and sometimes the cleaned value.
 * Validate clears errors, runs the base validation, then applies per-mall rules that it finds by
 * reflection on State.CurrentMallInfo.FieldSetting, matching setting names to this class's
 * property names. IsAdult derives an age from BirthDate.
 */
using Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Apollo.Observables
{
    public class ObservableMember : Observable<Member>
    {
        public ObservableMember(Member entity) : base(entity)
        {
        }

        public string Address
        {
            get => Entity.Address;
            set
            {
                // Equals(object, object) treats two nulls as equal and compares strings by value,
                // so assigning the same text again neither writes nor notifies; every plain setter
                // in this class follows this pattern.
                if (Equals(Entity.Address, value)) return;
                Entity.Address = value;
                OnPropertyChanged();
            }
        }

        public string PostCode
        {
            get => Entity.PostCode;
            set
            {
                if (Equals(Entity.PostCode, value)) return;
                Entity.PostCode = value;
                OnPropertyChanged();
            }
        }

        public string PlateNumber
        {
            get => Entity.PlateNumber;
            set
            {
                if (Equals(Entity.PlateNumber, value)) return;
                Entity.PlateNumber = value;
                OnPropertyChanged();
            }
        }

        [BirthDate]
        public DateTime? BirthDate
        {
            // Only the date part is returned, so any time of day stored on the entity never
            // reaches the binding.
            get => Entity.BirthDate?.Date;
            set
            {
                // A year before 1900 is dropped silently: the entity keeps its old value and no
                // notification fires.
                if (value != null && value.Value.Year < 1900) return;
                // Only date parts are compared, so the same day with a different time counts as
                // unchanged and causes no notification.
                if (Equals(Entity.BirthDate?.Date, value?.Date)) return;
                Entity.BirthDate = value?.Date;
                OnPropertyChanged();
            }
        }

        [MaxLength(70)]
        public string BirthPlace
        {
            get => Entity.BirthPlace;
            set
            {
                if (Equals(Entity.BirthPlace, value)) return;
                Entity.BirthPlace = value;
                OnPropertyChanged();
            }
        }

        [Range(0, long.MaxValue)]
        public string FormNumber
        {
            // The entity holds a nullable long, which this property exposes as text; a null number
            // reads back as null.
            get => Entity.FormNumber?.ToString();
            set
            {
                if (Equals(Entity.FormNumber?.ToString(), value)) return;
                // The number is cleared before parsing, so text that does not parse as a long,
                // including empty text, leaves FormNumber null. Example: "007" parses to 7, and
                // the getter then returns "7".
                Entity.FormNumber = null;
                if (long.TryParse(value, out long converted)) Entity.FormNumber = converted;
                OnPropertyChanged();
            }
        }

        public bool? CanSendEMail
        {
            get => Entity.CanSendEMail;
            set
            {
                if (Equals(Entity.CanSendEMail, value)) return;
                Entity.CanSendEMail = value;
                OnPropertyChanged();
            }
        }

        public bool? CanSendSMS
        {
            get => Entity.CanSendSMS;
            set
            {
                if (Equals(Entity.CanSendSMS, value)) return;
                Entity.CanSendSMS = value;
                OnPropertyChanged();
            }
        }

        public string CardNumber
        {
            get => Entity.CardNumber;
            set
            {
                if (Equals(Entity.CardNumber, value)) return;
                Entity.CardNumber = value;
                OnPropertyChanged();
            }
        }

        public string TroyCardNumber
        {
            get => Entity.TroyCardNumber;
            set
            {
                if (Equals(Entity.TroyCardNumber, value)) return;
                Entity.TroyCardNumber = value;
                OnPropertyChanged();
            }
        }

        [MaxLength(70)]
        public string CityName
        {
            get => Entity.CityName;
            set
            {
                if (Equals(Entity.CityName, value)) return;
                Entity.CityName = value;
                OnPropertyChanged();
            }
        }

        [MaxLength(70)]
        public string CountryName
        {
            get => Entity.CountryName;
            set
            {
                if (Equals(Entity.CountryName, value)) return;
                Entity.CountryName = value;
                OnPropertyChanged();
            }
        }

        [MaxLength(70)]
        public string CountyName
        {
            get => Entity.CountyName;
            set
            {
                if (Equals(Entity.CountyName, value)) return;
                Entity.CountyName = value;
                OnPropertyChanged();
            }
        }

        public string CreatedBy
        {
            get => Entity.CreatedBy;
            set
            {
                if (Equals(Entity.CreatedBy, value)) return;
                Entity.CreatedBy = value;
                OnPropertyChanged();
            }
        }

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

        public DateTime? UpdatedDateTime
        {
            get => Entity.UpdatedDateTime;
            set
            {
                if (Equals(Entity.UpdatedDateTime, value)) return;
                Entity.UpdatedDateTime = value;
                OnPropertyChanged();
            }
        }

        public DateTime CreatedDateTime
        {
            get => Entity.CreatedDateTime;
            set
            {
                if (Equals(Entity.CreatedDateTime, value)) return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged();
            }
        }

        [MaxLength(70)]
        public string DistrictName
        {
            get => Entity.DistrictName;
            set
            {
                if (Equals(Entity.DistrictName, value)) return;
                Entity.DistrictName = value;
                OnPropertyChanged();
            }
        }

        public int? Education
        {
            get => Entity.Education;
            set
            {
                if (Equals(Entity.Education, value)) return;
                Entity.Education = value;
                OnPropertyChanged();
            }
        }

        [MaxLength(150)]
        [RegularExpression(@"^[a-zA-Z0-9_\.-]+@([a-zA-Z0-9-]+\.)+[a-zA-Z]{2,6}$", ErrorMessage = "IsNotValid")]
        public string EMail
        {
            get => Entity.EMail;
            set
            {
                if (Equals(Entity.EMail, value)) return;
                // The address is stored lower-cased, with ö, ğ, ı, ç, ş and ü replaced by o, g, i,
                // c, s and u. The check above compares the raw input, so an upper-case copy of the
                // stored address still writes and notifies.
                Entity.EMail = value?.ToLower()
                    .Replace('ö', 'o')
                    .Replace('ğ', 'g')
                    .Replace('ı', 'i')
                    .Replace('ç', 'c')
                    .Replace('ş', 's')
                    .Replace('ü', 'u');
                OnPropertyChanged();
            }
        }

        public int Gender
        {
            get => Entity.Gender;
            set
            {
                if (Equals(Entity.Gender, value)) return;
                Entity.Gender = value;
                OnPropertyChanged();
            }
        }

        [MaxLength(11)]
        public string HomePhone
        {
            get => Entity.HomePhone;
            set
            {
                // Only digits are kept, and then leading zeros are stripped: "0 (12) 34-56"
                // becomes "123456". The check below compares the cleaned number, so the same
                // number typed in another format causes no notification.
                var purgedPhoneNumber = new string(value.Where(char.IsDigit).ToArray()).TrimStart('0');
                if (Equals(Entity.HomePhone, purgedPhoneNumber)) return;
                Entity.HomePhone = purgedPhoneNumber;
                OnPropertyChanged();
            }
        }

        [MaxLength(15)]
        public string IdentificationNumber
        {
            get => Entity.IdentificationNumber;
            set
            {
                // Only digits are kept; unlike the phone numbers, leading zeros stay.
                var purgedIdentificationNumber = new string(value.Where(char.IsDigit).ToArray());
                if (Equals(Entity.IdentificationNumber, purgedIdentificationNumber)) return;
                Entity.IdentificationNumber = purgedIdentificationNumber;
                OnPropertyChanged();
            }
        }

        public bool IsActive
        {
            get => Entity.IsActive;
            set
            {
                if (Equals(Entity.IsActive, value)) return;
                Entity.IsActive = value;
                OnPropertyChanged();
            }
        }

        public bool? IsCommunicationApproved
        {
            get => Entity.IsCommunicationApproved;
            set
            {
                if (Equals(Entity.IsCommunicationApproved, value)) return;
                Entity.IsCommunicationApproved = value;
                OnPropertyChanged();
            }
        }

        public bool? IsMallPersonnel
        {
            get => Entity.IsMallPersonnel;
            set
            {
                if (Equals(Entity.IsMallPersonnel, value)) return;
                Entity.IsMallPersonnel = value;
                OnPropertyChanged();
            }
        }

        public bool? IsStudent
        {
            get => Entity.IsStudent;
            set
            {
                if (Equals(Entity.IsStudent, value)) return;
                Entity.IsStudent = value;
                OnPropertyChanged();
            }
        }

        [MaxLength(10)]
        public string MallCode
        {
            get => Entity.MallCode;
            set
            {
                if (Equals(Entity.MallCode, value)) return;
                Entity.MallCode = value;
                OnPropertyChanged();
            }
        }

        public int? MaritalStatus
        {
            get => Entity.MaritalStatus;
            set
            {
                if (Equals(Entity.MaritalStatus, value)) return;
                Entity.MaritalStatus = value;
                OnPropertyChanged();
            }
        }

        public string MobilePhone
        {
            get => Entity.MobilePhone;
            set
            {
                var purgedPhoneNumber = new string(value.Where(char.IsDigit).ToArray());
                // Leading zeros are stripped only when the current mall enables mobile phone
                // validation; otherwise "0123" is stored as "0123".
                if (State.CurrentMallInfo.IsMobilePhoneValidationEnabled)
                {
                    purgedPhoneNumber = purgedPhoneNumber.TrimStart('0');
                }
                if (Equals(Entity.MobilePhone, purgedPhoneNumber)) return;
                Entity.MobilePhone = purgedPhoneNumber;
                OnPropertyChanged();
            }
        }

        [MaxLength(50)]
        public string Name
        {
            get => Entity.Name;
            set
            {
                if (Equals(Entity.Name, value)) return;
                // The text is lower-cased and then title-cased with the current culture, then
                // leading spaces are trimmed: " aBC dEF" becomes "Abc Def". Because the check
                // above compares the raw input, assigning "abc" while "Abc" is stored still
                // rewrites and notifies.
                Entity.Name = State.CurrentCultureInfo.TextInfo.ToTitleCase(value.ToLower(State.CurrentCultureInfo)).TrimStart();
                OnPropertyChanged();
            }
        }

        [Range(0, 99)]
        public int? NumberOfChildren
        {
            get
            {
                // The entity keeps the count as text; anything that does not parse as an int reads
                // back as null.
                if (int.TryParse(Entity.NumberOfChildren, out var x))
                    return x;
                else return null;
            }
            set
            {
                if (Equals(Entity.NumberOfChildren, value?.ToString())) return;
                Entity.NumberOfChildren = value?.ToString();
                OnPropertyChanged();
            }
        }

        public string OccupationName
        {
            get => Entity.OccupationName;
            set
            {
                if (Equals(Entity.OccupationName, value)) return;
                Entity.OccupationName = value;
                OnPropertyChanged();
            }
        }

        public string SpecialNotes
        {
            get => Entity.SpecialNotes;
            set
            {
                if (Equals(Entity.SpecialNotes, value)) return;
                Entity.SpecialNotes = value;
                OnPropertyChanged();
            }
        }

        [BirthDate]
        public DateTime? SpouseBirthDate
        {
            // Unlike BirthDate, this keeps the time part and compares full DateTime values; only
            // the 1900 floor is shared.
            get => Entity.SpouseBirthDate;
            set
            {
                if (value != null && value.Value.Year < 1900) return;
                if (Equals(Entity.SpouseBirthDate, value)) return;
                Entity.SpouseBirthDate = value;
                OnPropertyChanged();
            }
        }

        [MaxLength(50)]
        public string Surname
        {
            get => Entity.Surname;
            set
            {
                if (Equals(Entity.Surname, value)) return;
                Entity.Surname = State.CurrentCultureInfo.TextInfo.ToTitleCase(value.ToLower(State.CurrentCultureInfo)).TrimStart();
                OnPropertyChanged();
            }
        }

        public string Type
        {
            get => Entity.Type;
            set
            {
                if (Equals(Entity.Type, value)) return;
                Entity.Type = value;
                OnPropertyChanged();
            }
        }

        [BirthDate]
        public DateTime? WeddingAnniversary
        {
            get => Entity.WeddingAnniversary;
            set
            {
                if (value != null && value.Value.Year < 1900) return;
                if (Equals(Entity.WeddingAnniversary, value)) return;
                Entity.WeddingAnniversary = value;
                OnPropertyChanged();
            }
        }

        public int? WorkArea
        {
            get => Entity.WorkArea;
            set
            {
                if (Equals(Entity.WorkArea, value)) return;
                Entity.WorkArea = value;
                OnPropertyChanged();
            }
        }

        public ObservableList<Tag> Tags
        {
            // A new ObservableList is built from Entity.Tags on each read, or from an empty list
            // when Tags is null.
            get => new (Entity.Tags ?? new List<Tag>());
            set
            {
                if (Equals(new ObservableList<Tag>(Entity.Tags), value)) return;
                // The whole list is written back as a new List, replacing Entity.Tags.
                Entity.Tags = value.ToList();
                OnPropertyChanged();
            }
        }

        public ObservableCollection<ObservableMemberChild> MemberChildren
        {
            // Each read wraps every MemberChild in a new ObservableMemberChild and copies them
            // into a new ObservableCollection. Adding to or removing from the returned collection
            // does not touch Entity.MemberChildren; to change the set of children, assign a whole
            // collection back.
            get => new(Entity.MemberChildren?.Select(x => new ObservableMemberChild(x)) ?? new List<ObservableMemberChild>());
            set
            {
                if (Equals(new ObservableCollection<ObservableMemberChild>(Entity.MemberChildren?.Select(x => new ObservableMemberChild(x)) ?? new List<ObservableMemberChild>()), value)) return;
                // The wrapped entities themselves are stored, so later edits through those
                // ObservableMemberChild setters land on the objects held in Entity.MemberChildren.
                Entity.MemberChildren = value.Select(x => x.Entity).ToList();
                OnPropertyChanged();
            }
        }

        public string Nationality
        {
            get => Entity.Nationality;
            set
            {
                if (Equals(Entity.Nationality, value)) return;
                Entity.Nationality = value;
                OnPropertyChanged();
            }
        }

        public CountryCode CountryCode
        {
            // The stored prefix is looked up in SourceResources.CountryCodeList; the result is
            // null when the list is null or no entry has that prefix.
            get => SourceResources.CountryCodeList?.FirstOrDefault(x => x.Prefix == Entity.CountryCode);
            set
            {
                if (Equals(Entity.CountryCode, value?.Prefix)) return;
                // Only the Prefix is stored; the rest of the CountryCode object is rebuilt by
                // lookup on the next read.
                Entity.CountryCode = value?.Prefix;
                OnPropertyChanged();
            }
        }

        [MaxLength(30)]
        [RegularExpression(@"^[a-zA-Z0-9_.-]+", ErrorMessage = "IsNotValid")]
        public string InstagramUsername
        {
            get => Entity.InstagramUsername;
            set
            {
                if (Equals(Entity.InstagramUsername, value)) return;
                Entity.InstagramUsername = value;
                OnPropertyChanged();
            }
        }

        [MaxLength(50)]
        [RegularExpression(@"^[a-zA-Z0-9_.-]+", ErrorMessage = "IsNotValid")]
        public string FacebookUsername
        {
            get => Entity.FacebookUsername;
            set
            {
                if (Equals(Entity.FacebookUsername, value)) return;
                Entity.FacebookUsername = value;
                OnPropertyChanged();
            }
        }

        [MaxLength(15)]
        [RegularExpression(@"[a-zA-Z0-9_]+", ErrorMessage = "IsNotValid")]
        public string TwitterUsername
        {
            get => Entity.TwitterUsername;
            set
            {
                if (Equals(Entity.TwitterUsername, value)) return;
                Entity.TwitterUsername = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This and the next three properties are read-only, so this class never raises a
        /// notification for them.
        /// </summary>
        public bool DigitalPermission => Entity.DigitalPermission;

        public DateTime? DigitalPermissionLastUpdateDate => Entity.DigitalPermissionLastUpdateDate;

        public string DigitalPermissionLastUpdatedBy => Entity.DigitalPermissionLastUpdatedBy;

        public bool PasswordResetOnUpdate => Entity.PasswordResetOnUpdate;

        public override ValidationContext Validate()
        {
            // Errors from an earlier run are cleared first, so a field that has since become valid
            // loses its old error.
            ClearErrors();
            var validationContext = base.Validate();
            // The base validation runs before the lock, and the three setting-driven passes run
            // inside it.
            lock (Lock)
            {
                // Validations
                var fieldSetting = State.CurrentMallInfo.FieldSetting;
                // The passes rely on a naming convention for settings: "<Property>_MaxLength",
                // "<Property>_MinLength", "<Property>_IsRequired" and "<Property>_IsVisible",
                // where <Property> must equal a property name of this class.
                var fieldSettingProperties = fieldSetting.GetType().GetProperties();
                #region Max Length
                // Example: a setting Name_MaxLength with the value 50 yields the field name
                // "Name". A field with no matching _IsVisible setting, or one set to false, is
                // skipped by this pass and by the two passes below.
                foreach (var fieldName in fieldSettingProperties.Where(x => x.Name.EndsWith("_MaxLength")).Select(x => x.Name.Replace("_MaxLength", string.Empty)))
                {
                    // If there is no field setting for field or it is not visible there is no need to check anything
                    var isFieldVisible = fieldSettingProperties.FirstOrDefault(x => x.Name.Equals(fieldName + "_IsVisible") && (bool)x.GetValue(fieldSetting)) != null;
                    if (!isFieldVisible) continue;

                    // When no property of this class has the derived name, the value is null, and
                    // the length check skips the field.
                    var value = typeof(ObservableMember).GetProperty(fieldName)?.GetValue(this);
                    if (string.IsNullOrEmpty(value?.ToString())) 
                        continue;
                    // The limit is read through ToString and int.TryParse, so a non-numeric
                    // setting adds no error. Example: with a limit of 50 and a 60-character Name,
                    // "50#MAXLEN" is added under "Name".
                    if (int.TryParse(fieldSettingProperties.FirstOrDefault(x => x.Name.Equals(fieldName + "_MaxLength"))?.GetValue(fieldSetting).ToString(), out var maxLength)
                        && value.ToString().Length > maxLength)
                            AddToErrors(fieldName, new List<string> { $"{maxLength}#MAXLEN" });
                }
                #endregion
                #region Min Length
                // This mirrors the max-length pass. Example: with Name_MinLength set to 3, the
                // value "Ab" adds "3#MINLEN". Empty values are skipped here and left to the
                // required pass.
                foreach (var fieldName in fieldSettingProperties.Where(x => x.Name.EndsWith("_MinLength")).Select(x => x.Name.Replace("_MinLength", string.Empty)))
                {
                    // If there is no field setting for field or it is not visible there is no need to check anything
                    var isFieldVisible = fieldSettingProperties.FirstOrDefault(x => x.Name.Equals(fieldName + "_IsVisible") && (bool)x.GetValue(fieldSetting)) != null;
                    if (!isFieldVisible) continue;

                    var value = typeof(ObservableMember).GetProperty(fieldName)?.GetValue(this);
                    if (string.IsNullOrEmpty(value?.ToString()))
                        continue;
                    if (int.TryParse(fieldSettingProperties.FirstOrDefault(x => x.Name.Equals(fieldName + "_MinLength"))?.GetValue(fieldSetting).ToString(), out var minLength)
                        && value.ToString().Length < minLength)
                            AddToErrors(fieldName, new List<string> { $"{minLength}#MINLEN" });
                }
                #endregion
                #region Required
                // Only settings whose _IsRequired value is true are taken; the cast expects each
                // one to be a bool.
                foreach (var fieldName in fieldSettingProperties.Where(x => x.Name.EndsWith("_IsRequired") && (bool)x.GetValue(fieldSetting)).Select(x => x.Name.Replace("_IsRequired", string.Empty)))
                {
                    // If there is no field setting for field or it is not visible there is no need to check anything
                    var isFieldVisible = fieldSettingProperties.FirstOrDefault(x => x.Name.Equals(fieldName + "_IsVisible") && (bool)x.GetValue(fieldSetting)) != null;
                    if (!isFieldVisible) continue;

                    // A name with no matching property gives a null value, which the last check
                    // below reports as RequiredField.
                    var value = typeof(ObservableMember).GetProperty(fieldName)?.GetValue(this);
                    // OnErrorsChanged runs in finally for every visible required field, whether or
                    // not an error was added and even when the empty catch swallows an exception.
                    // Apart from lists and FormNumber, empty or whitespace text and the exact
                    // values "-1" and "-" count as missing.
                    try
                    {
                        // Lists are checked by count only: an empty list is missing, a non-empty one needs no other check
                        if (value is string == false && value is System.Collections.IEnumerable)
                        {
                            // The value is cast to IList for its Count. An enumerable that is not
                            // an IList makes the cast throw, and the empty catch then leaves that
                            // field without an error.
                            if (((System.Collections.IList)value).Count == 0)
                                AddToErrors(fieldName, new List<string> { "RequiredField" });
                            continue;
                        }
                        // If field is form number, we don't need to check for empty string and set form number check box to true when changed.
                        if (fieldName.Equals("FormNumber"))
                        {
                            // FormNumber reads back as null when no number is stored, and the
                            // value "0" is also treated as missing.
                            if (value == null || value.ToString() == "0")
                                AddToErrors(fieldName, new List<string> { "RequiredField" });
                            continue;
                        }
                        // If values are not valid, add to error, continue to check next validation
                        if (string.IsNullOrWhiteSpace(value?.ToString()) || value.ToString().Equals("-1") || value.ToString().Equals("-")) 
                            AddToErrors(fieldName, new List<string> { "RequiredField" });
                    }
                    catch { }
                    finally { OnErrorsChanged(fieldName); }
                }
                #endregion
            }
            // The base context is returned unchanged; the setting-driven errors are recorded
            // through AddToErrors and do not go into it.
            return validationContext;
        }

        public bool IsAdult()
        {
            // A member with no birth date is never counted as adult.
            if (BirthDate == null) return false;
            var today = DateTime.Today;
            // The age is first the difference in years, then lowered by one when this year's
            // birthday is still ahead. Example: for a person born eighteen years ago tomorrow, the
            // difference is 18, today.AddYears(-18) falls one day before the birth date, the age
            // drops to 17, and the result is false.
            int age = today.Year - BirthDate.Value.Year;
            if (BirthDate > today.AddYears(-age))
                age--;
            return age >= 18;
        }
    }
}
