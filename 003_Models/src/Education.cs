/*
 * Education levels in ascending order, from no training at 0 to postgraduate at 6.
 */
namespace Models
{
    public enum Education
    {
        NoTraining,
        PrimaryEducation,
        HighSchool,
        AssociateDegree,
        Degree,
        Graduate,
        Postgraduate
    }
}
