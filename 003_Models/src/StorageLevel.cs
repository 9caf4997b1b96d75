/*
 * Storage levels numbered 1 to 4, so the default value 0 names no member.
 */
namespace Models
{
    public enum StorageLevel
    {
        Itself = 1,
        ReadOnly = 2,
        Accesible = 3,
        PublicReadOnly = 4
    }
}
