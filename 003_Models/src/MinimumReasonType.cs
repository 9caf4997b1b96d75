/*
 * Four insufficiency reasons, numbered 0 to 3 by declaration order; InsufficientPoint is the
 * default.
 */
namespace Models
{
    public enum MinimumReasonType
    {
        InsufficientPoint,
        InsufficientQuota,
        InsufficientStock,
        InsufficientCustomSerialNumber
    }
}
