/*
 * An immutable result of a point calculation. All four values are set only through the
 * constructor, so a default instance holds zero points and a null phone.
 */
namespace Models
{
    public struct CalculatedPoint
    {
        public decimal Points { get; }

        public decimal GrossPoints { get; }

        public int PointCalculationType { get; }

        public string MobilePhone { get; }

        public CalculatedPoint(decimal points, decimal grossPoints, int pointCalculationType, string mobilePhone)
        {
            Points = points;
            GrossPoints = grossPoints;
            PointCalculationType = pointCalculationType;
            MobilePhone = mobilePhone;
        }
    }
}
