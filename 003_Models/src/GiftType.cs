/*
 * Distinguishes standard gifts from Troy gifts; Standard is the default value 0.
 */
namespace Models
{
    public enum GiftType
    {
        Standard,
        Troy
    }
}
