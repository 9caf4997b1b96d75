/*
 * Holds a login token with its user, mall and expiry, plus the user's level, cultures, email and
 * receipt settings. LevelValue and the two culture objects are computed from other properties each
 * time they are read.
 */
using System;

namespace Models
{
    public class TokenInfo
    {
        public Guid UserId { get; set; }

        public string Username { get; set; }

        public Guid TokenGuid { get; set; }

        public DateTime TokenEndDateTime { get; set; }

        public string MallCode { get; set; }

        public DateTime CreatedDateTime { get; set; }

        [NotSqlColumn]
        public UserLevel Level { get; set; }

        /// <summary>
        /// Casts the UserLevel enum to its underlying integer.
        /// </summary>
        [NotSqlColumn]
        public int LevelValue => (int) Level;

        [NotSqlColumn]
        [System.Runtime.Serialization.IgnoreDataMember]
        public System.Globalization.CultureInfo CultureObject 
        { 
            get
            {
                // GetCultureInfo throws ArgumentNullException when Culture is null and
                // CultureNotFoundException when the name is unknown, so set Culture before reading
                // this property.
                return System.Globalization.CultureInfo.GetCultureInfo(Culture);
            }
        }

        [NotSqlColumn]
        [System.Runtime.Serialization.IgnoreDataMember]
        public System.Globalization.CultureInfo MallCultureObject 
        { 
            get
            {
                // Follows the same rules as CultureObject, but is driven by MallCulture.
                return System.Globalization.CultureInfo.GetCultureInfo(MallCulture);
            }
        }

        [NotSqlColumn]
        public string Culture { get; set; }

        [NotSqlColumn]
        public string MallCulture { get; set; }

        [NotSqlColumn]
        public string Email { get; set; }

        [ReadOnly]
        public bool ReceiptsRequireApproval { get; set; }

        [ReadOnly]
        public bool ReceiptsRequireImage { get; set; }

        [NotSqlColumn]
        public string FieldSettingName { get; set; }
    }
}
