/*
 * Builds a display row for stored content and, when a public key exists, its download address.
 */
using System;

namespace Models
{
    public class ContentDTO
    {
        public ContentDTO(string name, string requestBy, string reportType, DateTime requestDate, string recipients, int id, Guid? publicKey, string mallCode)
        {
            Name = name;
            RequestBy = requestBy;
            ReportType = reportType.ToString();
            RequestDate = requestDate;
            Recipients = recipients;
            // Without a public key, DownloadUrl stays null. For example, mall M1, id 7 and a key
            // give {base}/M1/content/download/7/{key in default Guid format}.
            if (publicKey.HasValue)
            {
                DownloadUrl = $"{StringResources.ApiBaseAddress}/{mallCode}/content/download/{id}/{publicKey}";
            }
        }

        public string Name { get; set; }
        public string RequestBy { get; set; }
        public string ReportType { get; set; }
        public DateTime RequestDate { get; set; }
        public string Recipients { get; set; }
        public string DownloadUrl { get; set; }
    }
}
