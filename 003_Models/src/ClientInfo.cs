/*
 * Holds a client's operating system, CPU, RAM and version as plain strings.
 */
namespace Models
{
    public class ClientInfo
    {
        public string Os { get; set; }

        public string Cpu { get; set; }

        public string Ram { get; set; }

        public string Version { get; set; }
    }
}
