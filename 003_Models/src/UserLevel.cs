/*
 * User levels: InformationUser 0, MallManager 1, Administrator 2, Member 100, and the rest
 * counting down from None at -1 to Viewer at -14; InformationUser is the default.
 */
namespace Models
{
    public enum UserLevel
    {
        InformationUser = 0,
        MallManager = 1,
        Administrator = 2,
        Member = 100,
        None = -1,
        Anonymous = -2,
        Developer = -3,
        Backoffice = -4,
        City = -5,
        ContentManagement = -6,
        CustomerAdmin = -7,
        Employee = -8,
        GlobalSystem = -9,
        HeadQuarter = -10,
        Omega = -11,
        Shop = -12,
        Super = -13,
        Viewer = -14
    }
}
