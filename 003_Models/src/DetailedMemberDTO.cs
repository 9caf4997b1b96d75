/*
 * Carries one member's profile: identity, demographics, address, contact data, communication
 * permissions, social handles, card numbers and audit fields.
 */
namespace Models
{
    using System;

    #region DetailedMemberDTO.cs

    public sealed class DetailedMemberDTO
    {
        /// <summary>
        /// Nullable Guid, matching MemberId on the coupon and receipt DTOs.
        /// </summary>
        public Guid? Id { get; set; }

        public String MobilePhone { get; set; }

        public String IdentificationNumber { get; set; }

        public String Name { get; set; }

        public String Surname { get; set; }

        /// <summary>
        /// Gender is a plain Int32 while MaritalStatus and Education are nullable, so only those
        /// two can be left unknown.
        /// </summary>
        public Int32 Gender { get; set; }

        public Int32? MaritalStatus { get; set; }

        public String CountyName { get; set; }

        public String CountryName { get; set; }

        public String CityName { get; set; }

        public String DistrictName { get; set; }

        public String Address { get; set; }

        public String HomePhone { get; set; }

        public String BirthPlace { get; set; }

        public DateTime? BirthDate { get; set; }

        public Int32? Education { get; set; }

        public String OccupationName { get; set; }

        /// <summary>
        /// A string, not a count, so any parsing falls to the caller.
        /// </summary>
        public String NumberOfChildren { get; set; }

        public Boolean? IsStudent { get; set; }

        public Boolean? IsMallPersonnel { get; set; }

        public String EMail { get; set; }

        /// <summary>
        /// Each permission flag is a nullable Boolean with its own nullable update date, so null
        /// stays distinct from false.
        /// </summary>
        public Boolean? CanSendEMail { get; set; }

        public DateTime? CanSendEMailLastUpdatedDate { get; set; }

        public Boolean? CanSendSMS { get; set; }

        public DateTime? CanSendSMSLastUpdatedDate { get; set; }

        public Boolean? IsCommunicationApproved { get; set; }

        public DateTime? IsCommunicationApprovedLastUpdatedDate { get; set; }

        public Boolean? DigitalPermission { get; set; }

        public DateTime? DigitalPermissionLastUpdateDate { get; set; }

        public String SpecialNotes { get; set; }

        public Boolean IsActive { get; set; }

        public String CardNumber { get; set; }

        public String Type { get; set; }

        public String Nationality { get; set; }

        public String InstagramUsername { get; set; }

        public String FacebookUsername { get; set; }

        public String TwitterUsername { get; set; }

        public String PostCode { get; set; }

        public String TroyCardNumber { get; set; }

        /// <summary>
        /// This String property shares its name with the Models.CountryCode class; inside this
        /// class the name refers to the property, which holds text rather than a CountryCode
        /// instance.
        /// </summary>
        public String CountryCode { get; set; }

        public String PlateNumber { get; set; }

        public String CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public String UpdatedBy { get; set; }

        public DateTime? UpdatedDateTime { get; set; }

    }
    #endregion DetailedMemberDTO.cs
}
