/*
 * Plain pair of a Code string and a Data string, with no logic.
 */
namespace Models
{
    public class DoubleOptinModel
    {
        public string Code { get; set; }

        public string Data { get; set; }
    }
}
