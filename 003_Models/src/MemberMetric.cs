/*
 * Stores one metric entry per member, keyed by metric id, mall code and mobile phone, with its
 * data as a string.
 */
using System;

namespace Models
{
    public sealed class MemberMetric
    {
        public int Id { get; set; }
        public int MetricId { get; set; }
        public string MallCode { get; set; }
        public string Mobilephone { get; set; }
        public string MetricData { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }
}
