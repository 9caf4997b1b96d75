/*
 * Member profile for one mall. It holds contact and identity data, an address given by location
 * names, demographics, consent flags each tracked with last update date, updater and source,
 * social and sign-in ids, and a password hash and salt. ExcelOrder numbers run from 0 on
 * MobilePhone to 13 on PlateNumber, with 99 and 100 on the creator fields, and many internal
 * fields carry ExcelIgnore. Properties marked NotSqlColumn hold the plain Password, the reset
 * flag, tags and children. GetCurrentAge turns BirthDate into whole years against the local date.
 */
#nullable disable

using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Models;

public class Member
{
    [ExcelOrder(10)]
    public DateTime? BirthDate { get; set; }

    [ExcelOrder(9)]
    public string BirthPlace { get; set; }

    /// <summary>
    /// Nullable bool, so consent can be true, false or not recorded; the SMS and communication
    /// approval flags follow the same pattern.
    /// </summary>
    public bool? CanSendEMail { get; set; }

    public DateTime? CanSendEMailLastUpdateDate { get; set; }

    public string CanSendEMailLastUpdatedBy { get; set; }

    public string CanSendEMailHsSource { get; set; }

    public bool? CanSendSMS { get; set; }

    public DateTime? CanSendSMSLastUpdateDate { get; set; }

    public string CanSendSMSLastUpdatedBy { get; set; }

    public string CanSendSMSHsSource { get; set; }

    public bool? IsCommunicationApproved { get; set; }

    public DateTime? IsCommunicationApprovedLastUpdateDate { get; set; }

    public string IsCommunicationApprovedLastUpdatedBy { get; set; }

    public string IsCommunicationApprovedHsSource { get; set; }

    [ReadOnly]
    public string CardNumber { get; set; }

    [ExcelOrder(5)]
    public string CountryName { get; set; }

    [ExcelOrder(6)]
    public string CityName { get; set; }

    [ExcelOrder(7)]
    public string CountyName { get; set; }

    /// <summary>
    /// Shares ExcelOrder 7 with CountyName, as PostCode shares 8 with Address.
    /// </summary>
    [ExcelOrder(7)]
    public string DistrictName { get; set; }

    [ExcelOrder(8)]
    public string Address { get; set; }

    [ExcelOrder(8)]
    public string PostCode { get; set; }

    [ExcelOrder(13)]
    public string PlateNumber { get; set; }

    [ExcelOrder(99)]
    public string CreatedBy { get; set; }

    [ExcelOrder(100)]
    public DateTime CreatedDateTime { get; set; }

    [ExcelOrder(11)]
    public int? Education { get; set; }

    [ExcelOrder(4)]
    public string EMail { get; set; }

    [ExcelOrder(3)]
    public int Gender { get; set; }

    public string HomePhone { get; set; }

    [ExcelOrder(12)]
    public string IdentificationNumber { get; set; }

    public bool IsActive { get; set; }

    public bool? IsMallPersonnel { get; set; }

    public bool? IsStudent { get; set; }

    [ExcelIgnore]
    public string MallCode { get; set; }

    public int? MaritalStatus { get; set; }

    [ExcelOrder(0)]
    public string MobilePhone { get; set; }

    [ExcelOrder(1)]
    public string Name { get; set; }

    public string NumberOfChildren { get; set; }

    public string OccupationName { get; set; }

    public string SpecialNotes { get; set; }

    public DateTime? SpouseBirthDate { get; set; }

    [ExcelOrder(2)]
    public string Surname { get; set; }

    public DateTime? WeddingAnniversary { get; set; }

    public int? WorkArea { get; set; }

    [ExcelIgnore]
    public string Type { get; set; }

    [ExcelIgnore]
    public string UpdatedBy { get; set; }

    [ExcelIgnore]
    public DateTime? UpdatedDateTime { get; set; }

    /// <summary>
    /// Only the hash and salt byte arrays are plain properties; the Password string below carries
    /// NotSqlColumn.
    /// </summary>
    [ExcelIgnore]
    public byte[] PasswordHash { get; set; }

    [ExcelIgnore]
    public byte[] PasswordSalt { get; set; }

    [ExcelIgnore]
    public bool IsSelfCreated { get; set; }

    [NotSqlColumn]
    [ExcelIgnore]
    public string Password { get; set; }

    [NotSqlColumn]
    [ExcelIgnore]
    public bool PasswordResetOnUpdate { get; set; }

    /// <summary>
    /// Tags and MemberChildren have no initializer, so both are null until assigned.
    /// </summary>
    [NotSqlColumn]
    [ExcelIgnore]
    public List<Tag> Tags { get; set; }

    [NotSqlColumn]
    [ExcelIgnore]
    public List<MemberChild> MemberChildren { get; set; }

    public string Nationality { get; set; }

    public string InstagramUsername { get; set; }

    public string FacebookUsername { get; set; }

    public string TwitterUsername { get; set; }

    public long? FormNumber { get; set; }

    [ReadOnly]
    public string TroyCardNumber { get; set; }

    [ExcelIgnore]
    public string ExponentPushToken { get; set; }

    [ExcelIgnore]
    public string FacebookId { get; set; }

    [ExcelIgnore]
    public string GoogleId { get; set; }

    [ExcelIgnore]
    public Guid Id { get; set; }

    public bool DigitalPermission { get; set; }

    public DateTime? DigitalPermissionLastUpdateDate { get; set; }

    public string DigitalPermissionLastUpdatedBy { get; set; }

    /// <summary>
    /// Gets or sets the code received by the member when he / she declared Digital Permit preference.
    /// </summary>
    /// <remarks>This property is intentionally marked as ExcelIgnore and JsonIgnore for security purposes.</remarks>
    [ExcelIgnore]
    [JsonIgnore]
    public string DigitalPermissionLastCode { get; set; }
    /// <summary>
    /// JsonIgnore makes Newtonsoft.Json skip these reject fields in both directions, so it neither
    /// writes them nor populates them when reading.
    /// </summary>
    [ExcelIgnore]
    [JsonIgnore]
    [NotSqlColumn]
    [ReadIgnore]
    public string PendingReceiptRejectReason { get; set; }

    [ExcelIgnore]
    [JsonIgnore]
    [NotSqlColumn]
    [ReadIgnore]
    public string PendingReceiptRejectDescription { get; set; }

    [ExcelIgnore]
    [ReadIgnore]
    public string Comments { get; set; }

    [ExcelIgnore]
    public DateTime? MemberTypeLastUpdateDate { get; set; }

    [ExcelIgnore]
    public string CountryCode { get; set; }

    /// <summary>
    /// Returns whole years from BirthDate to today's local date, or 0 when BirthDate is null, so a
    /// missing birth date and an age under one look alike.
    /// </summary>
    public int GetCurrentAge()
    {
        if (BirthDate == null)
        {
            return default;
        }

        var today = DateTime.Today;
        // The year difference alone counts one year too many until this year's birthday has
        // passed.
        var age = today.Year - ((DateTime)BirthDate).Year;
        // Example: someone born in June is checked in March, 24 years later. Age starts at 24, and
        // today.AddYears(-24) lands in March of the birth year; June is later, so age becomes 23.
        // From the June birthday on the test is false, and 24 stands.
        if (BirthDate > today.AddYears(-age))
        {
            age--;
        }

        return age;
    }
}
