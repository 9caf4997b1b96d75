/*
 * Two counts of custom serial numbers: the total and the number used.
 */
namespace Models
{
    public class GiftCustomSerialNumberCount
    {
        public int NumberOfTotal { get; set; }
        public int NumberOfUsedTotal { get; set; }
    }

}
