/*
 * Holds comma-separated role lists as compile-time constants; each later constant repeats every
 * role of the one before and adds one more, ending with PublicToken.
 */
namespace Models
{
    public static class MinimumRole
    {
        public const string Administrator = "Administrator";
        public const string MallManager = "Administrator, MallManager";
        public const string InformationUser = "Administrator, MallManager, InformationUser";
        public const string Member = "Administrator, MallManager, InformationUser, Member";
        public const string PublicToken = "Administrator, MallManager, InformationUser, Member, PublicToken";
    }
}
