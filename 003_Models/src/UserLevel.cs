namespace Models
{
    /// <summary>
    /// Member is 100, apart from the staff levels 0 to 2, and Administrator is the highest staff
    /// number.
    /// </summary>
    public enum UserLevel
    {
        InformationUser = 0,
        MallManager = 1,
        Administrator = 2,
        Member = 100
    }
}
