/*
 * Carries the provider fields of MessageManagementSystemProvider without its id, mall code or
 * audit fields.
 */
namespace Models
{
    public class MessageManagementSystemProviderDto
    {
        public string ProviderName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string BrandId { get; set; }
        public string OtherParameters { get; set; }
    }
}
