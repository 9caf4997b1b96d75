/*
 * Extends TokenInfo with a member's mobile phone, which also serves as the username.
 */
using System;

namespace Models
{
    public class MemberTokenInfo : TokenInfo
    {
        /// <summary>
        /// Leaves every property at its default.
        /// </summary>
        public MemberTokenInfo() { }

        /// <summary>
        /// The token always ends one day after creation: created at 10:00 on one day, it ends at
        /// 10:00 the next. A null culture falls back to "en-US", but an empty string is kept, and
        /// the level is always Member.
        /// </summary>
        public MemberTokenInfo(Guid tokenGuid,
                               string mobilePhone,
                               string mallCode,
                               string email,
                               string culture,
                               DateTime createdDateTime)
        {
            TokenGuid = tokenGuid;
            MobilePhone = mobilePhone;
            MallCode = mallCode;
            CreatedDateTime = createdDateTime;
            TokenEndDateTime = createdDateTime.AddDays(1);
            Email = email;
            Level = UserLevel.Member;
            Culture = culture ?? "en-US";
            // Setting the base Username to the phone makes code that reads through a TokenInfo
            // reference see the same value as the derived Username.
            base.Username = mobilePhone;
        }

        public string MobilePhone { get; private set; }

        [NotSqlColumn]
        public string Username { get { return MobilePhone; } }

        [NotSqlColumn]
        public Guid UserId { get; set; }
    }
}
