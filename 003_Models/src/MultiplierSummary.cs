/*
 * Holds a multiplier's id, name, decimal value and after-quota calculation flag.
 */
namespace Models
{
    public class MultiplierSummary
    {
        public int Id { get; set; }
        public bool IsToBeCalculatedAfterQuota { get; set; }
        public decimal Value { get; set; }
        public string Name { get; set; }
    }

}
