/*
 * Describes the form fields tied to one MallCode. Each field gets a group of properties: a Column
 * number, an Order, IsVisible, usually IsRequired and often a typed DefaultValue. Most members are
 * plain storage. The four MaxLength properties, MobilePhone_MinLength and MobilePhone_IsRequired
 * hold logic: the setters clamp the value, or the getter returns a fixed result, through private
 * backing fields declared at the end. A caller can therefore read back a different number than it
 * wrote. The last block holds audit stamps for the settings record itself.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.AccessControl;

namespace Models
{
    public class FieldSetting
    {
        /// <summary>
        /// The two identifying strings; every later property describes either one form field or the
        /// record's own audit stamps.
        /// </summary>
        public string MallCode { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Start of the Address group, the pattern the other fields repeat: Column and Order are
        /// plain integers with no range checks, IsVisible and IsRequired are independent flags, and
        /// DefaultValue is typed to suit the field.
        /// </summary>
        public int Address_Column { get; set; }
        public string Address_DefaultValue { get; set; }
        public bool Address_IsRequired { get; set; }
        public bool Address_IsVisible { get; set; }
        public int Address_Order { get; set; }
        /// <summary>
        /// The setter caps the value at 9999999, so 10000000 is stored as 9999999. There is no
        /// lower bound, so 0 or a negative number is kept as given.
        /// </summary>
        public int Address_MaxLength {
            get { return _addressMaxLength; }
            set
            {
                if (value > 9999999)
                    _addressMaxLength = 9999999;
                else
                    _addressMaxLength = value;
            }
        }
        /// <summary>
        /// Plain property, not checked against Address_MaxLength.
        /// </summary>
        public int Address_MinLength { get; set; }
        public int BirthDate_Column { get; set; }
        public bool BirthDate_IsRequired { get; set; }
        public bool BirthDate_IsVisible { get; set; }
        public int BirthDate_Order { get; set; }
        public int BirthPlace_Column { get; set; }
        public string BirthPlace_DefaultValue { get; set; }
        public bool BirthPlace_IsRequired { get; set; }
        public bool BirthPlace_IsVisible { get; set; }
        public int BirthPlace_Order { get; set; }
        public int CanSendEMail_Column { get; set; }
        /// <summary>
        /// This default and the other bool? defaults can be null as well as true or false.
        /// </summary>
        public bool? CanSendEMail_DefaultValue { get; set; }
        public bool CanSendEMail_IsRequired { get; set; }
        public bool CanSendEMail_IsVisible { get; set; }
        public int CanSendEMail_Order { get; set; }
        public int CanSendSMS_Column { get; set; }
        public bool? CanSendSMS_DefaultValue { get; set; }
        public bool CanSendSMS_IsRequired { get; set; }
        public bool CanSendSMS_IsVisible { get; set; }
        public int CanSendSMS_Order { get; set; }
        public int CityName_Column { get; set; }
        public string CityName_DefaultValue { get; set; }
        public bool CityName_IsRequired { get; set; }
        public bool CityName_IsVisible { get; set; }
        public int CityName_Order { get; set; }
        public int CountryName_Column { get; set; }
        public string CountryName_DefaultValue { get; set; }
        public bool CountryName_IsRequired { get; set; }
        public bool CountryName_IsVisible { get; set; }
        public int CountryName_Order { get; set; }
        public int CountyName_Column { get; set; }
        public string CountyName_DefaultValue { get; set; }
        public bool CountyName_IsRequired { get; set; }
        public bool CountyName_IsVisible { get; set; }
        public int CountyName_Order { get; set; }
        public int DistrictName_Column { get; set; }
        public string DistrictName_DefaultValue { get; set; }
        public bool DistrictName_IsRequired { get; set; }
        public bool DistrictName_IsVisible { get; set; }
        public int DistrictName_Order { get; set; }
        public int Education_Column { get; set; }
        /// <summary>
        /// Integer default that may be null, like MaritalStatus_DefaultValue and
        /// WorkArea_DefaultValue.
        /// </summary>
        public int? Education_DefaultValue { get; set; }
        public bool Education_IsRequired { get; set; }
        public bool Education_IsVisible { get; set; }
        public int Education_Order { get; set; }
        public int EMail_Column { get; set; }
        public bool EMail_IsRequired { get; set; }
        public bool EMail_IsVisible { get; set; }
        public int EMail_Order { get; set; }
        public int Gender_Column { get; set; }
        /// <summary>
        /// Unlike the nullable defaults, the Gender default is a plain int and reads 0 when never
        /// set.
        /// </summary>
        public int Gender_DefaultValue { get; set; }
        public bool Gender_IsRequired { get; set; }
        public bool Gender_IsVisible { get; set; }
        public int Gender_Order { get; set; }
        public int HomePhone_Column { get; set; }
        public bool HomePhone_IsRequired { get; set; }
        public bool HomePhone_IsVisible { get; set; }
        public int HomePhone_Order { get; set; }
        public int PlateNumber_Column { get; set; }
        public bool PlateNumber_IsVisible { get; set; }
        public bool PlateNumber_IsRequired { get; set; }
        public int PlateNumber_Order { get; set; }
        public int IdentificationNumber_Column { get; set; }
        public bool IdentificationNumber_IsRequired { get; set; }
        public bool IdentificationNumber_IsVisible { get; set; }
        public int IdentificationNumber_Order { get; set; }
        /// <summary>
        /// Setting 20 stores 15, and setting 15 or less stores the value unchanged, negatives
        /// included.
        /// </summary>
        public int IdentificationNumber_MaxLength { get {
                return _identificationNumberMaxLength;
            }
            set
            {
                if (value > 15)
                    _identificationNumberMaxLength = 15;
                else
                    _identificationNumberMaxLength = value;
            }

        }
        public int IdentificationNumber_MinLength { get; set; }
        /// <summary>
        /// The IsActive group has a default but no IsRequired flag.
        /// </summary>
        public int IsActive_Column { get; set; }
        public bool IsActive_DefaultValue { get; set; }
        public bool IsActive_IsVisible { get; set; }
        public int IsActive_Order { get; set; }
        public int IsCommunicationApproved_Column { get; set; }
        public bool? IsCommunicationApproved_DefaultValue { get; set; }
        public bool IsCommunicationApproved_IsRequired { get; set; }
        public bool IsCommunicationApproved_IsVisible { get; set; }
        public int IsCommunicationApproved_Order { get; set; }
        public int IsMallPersonnel_Column { get; set; }
        public bool? IsMallPersonnel_DefaultValue { get; set; }
        public bool IsMallPersonnel_IsRequired { get; set; }
        public bool IsMallPersonnel_IsVisible { get; set; }
        public int IsMallPersonnel_Order { get; set; }
        public int IsStudent_Column { get; set; }
        public bool? IsStudent_DefaultValue { get; set; }
        public bool IsStudent_IsRequired { get; set; }
        public bool IsStudent_IsVisible { get; set; }
        public int IsStudent_Order { get; set; }
        public int MaritalStatus_Column { get; set; }
        public int? MaritalStatus_DefaultValue { get; set; }
        public bool MaritalStatus_IsRequired { get; set; }
        public bool MaritalStatus_IsVisible { get; set; }
        public int MaritalStatus_Order { get; set; }
        /// <summary>
        /// The MobilePhone group has no DefaultValue, and its IsRequired is computed further down.
        /// </summary>
        public int MobilePhone_Column { get; set; }
        public bool MobilePhone_IsVisible { get; set; }
        public int MobilePhone_Order { get; set; }
        /// <summary>
        /// Same cap of 15 as the identification number: 16 becomes 15, and 12 stays 12.
        /// </summary>
        public int MobilePhone_MaxLength {
            get {
                return _mobilePhoneMaxLength;
            }
            set
            {
                if (value > 15)
                    _mobilePhoneMaxLength = 15;
                else
                    _mobilePhoneMaxLength = value;
            }
        }
        /// <summary>
        /// The setter forces a minimum of 1, so setting 0 or -3 stores 1, while 8 stays 8. There is
        /// no upper bound and no comparison with MobilePhone_MaxLength.
        /// </summary>
        public int MobilePhone_MinLength {
            get {
                return _mobilePhoneMinLength;
            } 
            set {
                if (value < 1)
                    _mobilePhoneMinLength = 1;
                else
                    _mobilePhoneMinLength = value;
            }
            }
        /// <summary>
        /// The getter always returns true, whatever was last assigned, so the mobile phone field
        /// always reads as required. The property also carries NotSqlColumn.
        /// </summary>
        [NotSqlColumn]
        public bool MobilePhone_IsRequired
        {
            get
            {
                return true;
            }
            set
            {
                _mobilePhoneIsRequired = value;
            }
        }
        public int Name_Column { get; set; }
        public bool Name_IsRequired { get; set; }
        public bool Name_IsVisible { get; set; }
        public int Name_Order { get; set; }
        public int NumberOfChildren_Column { get; set; }
        public bool NumberOfChildren_IsRequired { get; set; }
        public bool NumberOfChildren_IsVisible { get; set; }
        public int NumberOfChildren_Order { get; set; }
        public int OccupationName_Column { get; set; }
        public string OccupationName_DefaultValue { get; set; }
        public bool OccupationName_IsRequired { get; set; }
        public bool OccupationName_IsVisible { get; set; }
        public int OccupationName_Order { get; set; }
        public int SpecialNotes_Column { get; set; }
        public bool SpecialNotes_IsRequired { get; set; }
        public bool SpecialNotes_IsVisible { get; set; }
        public int SpecialNotes_Order { get; set; }
        public int SpouseBirthDate_Column { get; set; }
        public bool SpouseBirthDate_IsRequired { get; set; }
        public bool SpouseBirthDate_IsVisible { get; set; }
        public int SpouseBirthDate_Order { get; set; }
        public int Surname_Column { get; set; }
        public bool Surname_IsRequired { get; set; }
        public bool Surname_IsVisible { get; set; }
        public int Surname_Order { get; set; }
        public int Type_Column { get; set; }
        public bool Type_IsRequired { get; set; }
        public bool Type_IsVisible { get; set; }
        public int Type_Order { get; set; }
        public string Type_DefaultValue { get; set; }
        public int WeddingAnniversary_Column { get; set; }
        public bool WeddingAnniversary_IsRequired { get; set; }
        public bool WeddingAnniversary_IsVisible { get; set; }
        public int WeddingAnniversary_Order { get; set; }
        public int WorkArea_Column { get; set; }
        public int? WorkArea_DefaultValue { get; set; }
        public bool WorkArea_IsRequired { get; set; }
        public bool WorkArea_IsVisible { get; set; }
        public int WorkArea_Order { get; set; }
        public int Tags_Column { get; set; }
        public string Tags_DefaultValue { get; set; }
        public bool Tags_IsRequired { get; set; }
        public bool Tags_IsVisible { get; set; }
        public int Tags_Order { get; set; }
        public int Nationality_Column { get; set; }
        public string Nationality_DefaultValue { get; set; }
        public bool Nationality_IsRequired { get; set; }
        public bool Nationality_IsVisible { get; set; }
        public int Nationality_Order { get; set; }
        public int CountryCode_Column { get; set; }
        public string CountryCode_DefaultValue { get; set; }
        public bool CountryCode_IsRequired { get; set; }
        public bool CountryCode_IsVisible { get; set; }
        public int CountryCode_Order { get; set; }
        public int InstagramUsername_Column { get; set; }
        public bool InstagramUsername_IsRequired { get; set; }
        public bool InstagramUsername_IsVisible { get; set; }
        public int InstagramUsername_Order { get; set; }
        public int FacebookUsername_Column { get; set; }
        public bool FacebookUsername_IsRequired { get; set; }
        public bool FacebookUsername_IsVisible { get; set; }
        public int FacebookUsername_Order { get; set; }
        public int TwitterUsername_Column { get; set; }
        public bool TwitterUsername_IsRequired { get; set; }
        public bool TwitterUsername_IsVisible { get; set; }
        public int TwitterUsername_Order { get; set; }
        public int MemberChildren_Column { get; set; }
        public bool MemberChildren_IsRequired { get; set; }
        public bool MemberChildren_IsVisible { get; set; }
        public int MemberChildren_Order { get; set; }
        public int FormNumber_Column { get; set; }
        public bool FormNumber_IsRequired { get; set; }
        public bool FormNumber_IsVisible { get; set; }
        public int FormNumber_Order { get; set; }
        /// <summary>
        /// This default is a bool, unlike the string default of most text fields.
        /// </summary>
        public bool FormNumber_DefaultValue { get; set; }
        public int PostCode_Column { get; set; }
        public bool PostCode_IsRequired { get; set; }
        public bool PostCode_IsVisible { get; set; }
        public int PostCode_Order { get; set; }
        public string PostCode_DefaultValue { get; set; }
        /// <summary>
        /// Capped at 10: setting 12 stores 10, and setting 5 stores 5.
        /// </summary>
        public int PostCode_MaxLength {
            get {
                return _postCodeMaxLength;
            }
            set
            {
                if (value > 10)
                    _postCodeMaxLength = 10;
                else
                    _postCodeMaxLength = value;
            }
        }
        /// <summary>
        /// Plain property with no clamp of its own.
        /// </summary>
        public int PostCode_MinLength { get; set; }

        /// <summary>
        /// The four audit display groups (CreatedBy, CreatedDateTime, UpdatedDateTime, UpdatedBy)
        /// have only Column, IsVisible and Order, with no IsRequired or default.
        /// </summary>
        public int CreatedBy_Column { get; set; }
        public bool CreatedBy_IsVisible { get; set; }
        public int CreatedBy_Order { get; set; }

        public int CreatedDateTime_Column { get; set; }
        public bool CreatedDateTime_IsVisible { get; set; }
        public int CreatedDateTime_Order { get; set; }

        public int UpdatedDateTime_Column { get; set; }
        public bool UpdatedDateTime_IsVisible { get; set; }
        public int UpdatedDateTime_Order { get; set; }

        public int UpdatedBy_Column { get; set; }
        public bool UpdatedBy_IsVisible { get; set; }
        public int UpdatedBy_Order { get; set; }

        /// <summary>
        /// Audit stamps of the settings record itself; the update pair is nullable, while the
        /// creation time is not.
        /// </summary>
        public string UpdatedBy { get; set; }

        public DateTime? UpdatedDateTime { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }
        /// <summary>
        /// Backing fields start at zero. An unset MaxLength reads 0, and MobilePhone_MinLength also
        /// reads 0 until its setter runs, because the floor of 1 is applied only on set.
        /// </summary>
        private int _addressMaxLength;
        private int _identificationNumberMaxLength;
        private int _mobilePhoneMaxLength;
        private int _postCodeMaxLength;
        private bool _mobilePhoneIsRequired;
        private int _mobilePhoneMinLength;
    }

}
