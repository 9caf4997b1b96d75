using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Authentication;
using System.Security.Claims;

namespace Models
{
    public class UserTokenInfo : TokenInfo
    {
        public UserTokenInfo()
        {
        }

        public UserTokenInfo(Guid tokenGuid, Guid userId, string username, string mallCode, UserLevel level, string email,
            string culture, string mallCulture, DateTime createdDateTime, DateTime endDateTime, bool receiptsRequireApproval, bool receiptsRequireImage, string fieldSettingName = "Default")
        {
            TokenGuid = tokenGuid;
            UserId = userId;
            Username = username;
            MallCode = mallCode;
            Level = level;
            Email = email;
            // Culture falls back to the mall culture and then to en-US; MallCulture falls back
            // only to en-US.
            Culture = culture ?? mallCulture ?? "en-US";
            MallCulture = mallCulture ?? "en-US";
            CreatedDateTime = createdDateTime;
            // The stored end time is one day after the given endDateTime.
            TokenEndDateTime = endDateTime.AddDays(1);
            ReceiptsRequireApproval = receiptsRequireApproval;
            ReceiptsRequireImage = receiptsRequireImage;
            FieldSettingName = fieldSettingName;
        }
        
        public UserTokenInfo(JwtSecurityToken jwtSecurityToken) : this(jwtSecurityToken.Claims)
        {

        }

        public UserTokenInfo(IEnumerable<Claim> claims)
        {
            // ToDictionary throws ArgumentException when two claims share a type; null claims
            // leave dict null.
            Dictionary<string, string> dict = claims?.ToDictionary(x => x.Type, y => y.Value);

            // Null and empty claims both end in AuthenticationException before any field is read.
            if (dict == null || !dict.Any())
            {
                throw new AuthenticationException("Claims error");
            }

            DateTime unixEpoch = DateTime.UnixEpoch;
            // Each indexer throws KeyNotFoundException when its claim is absent, and the parse
            // calls throw on malformed text.
            TokenGuid = Guid.Parse(dict["TokenGuid"]);
            UserId = Guid.Parse(dict["UserId"]);
            Username = dict["Username"];
            MallCode = dict["MallCode"];
            Level = (UserLevel)Enum.Parse(typeof(UserLevel), dict["Level"]);
            Email = dict["Email"];
            Culture = dict["Culture"];
            MallCulture = dict["MallCulture"];
            // iat and exp are Unix seconds read as int: exp 3600 gives one hour after the epoch in
            // UTC, then converted to local time.
            CreatedDateTime = unixEpoch.AddSeconds(int.Parse(dict["iat"])).ToLocalTime();
            TokenEndDateTime = unixEpoch.AddSeconds(int.Parse(dict["exp"])).ToLocalTime();
            ReceiptsRequireApproval = bool.Parse(dict["ReceiptsRequireApproval"]);
            ReceiptsRequireImage = bool.Parse(dict["ReceiptsRequireImage"]);
            FieldSettingName = dict["FieldSettingName"];
            // True whenever an InitialLogin claim is present, whatever its value.
            InitialLogin = dict.ContainsKey("InitialLogin");
        }

        [NotSqlColumn]
        public bool InitialLogin { get; set; }
    }
}
