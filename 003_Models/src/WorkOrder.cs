/*
 * Queued unit of work for a mall: numeric work type and priority, parameter text, creation and
 * sending times, last output, retry count, an optional completion time and a batch tag.
 */
using System;

namespace Models
{
    public class WorkOrder
    {
        public WorkOrder()
        {
        }

        public Guid Id { get; set; }
        public string MallCode { get; set; }
        public int WorkType { get; set; }
        public int Priority { get; set; }
        public string Parameters { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime SendingDateTime { get; set; }
        public string LastOutput { get; set; }
        public int RetryCount { get; set; }
        public DateTime? CompletionDateTime { get; set; }
        public string BatchProcessingTag { get; set; }
    }
}
