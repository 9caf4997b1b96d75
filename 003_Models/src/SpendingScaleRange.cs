/*
 * A mall's spending range with a required start and an optional end value.
 */
namespace Models
{
    public class SpendingScaleRange
    {
        public int Id { get; set; }

        public string MallCode { get; set; }

        public decimal StartValue { get; set; }

        public decimal? EndValue { get; set; }
    }
}
