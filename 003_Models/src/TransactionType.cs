/*
 * Transaction kinds 0 to 3, plus All set apart at 1000.
 */
namespace Models
{
    public enum TransactionType
    {
        Normal = 0,
        CheckIn = 1,
        SocialMedia = 2,
        QrCode = 3,
        All = 1000
    }
}
