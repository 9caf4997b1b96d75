/*
 * Carries one trigger template's matching fields, message text, active flag and audit stamps as
 * plain settable properties, with no logic of its own.
 */
namespace Models
{
    /// <summary>
    /// Base of the SMS and push notification trigger templates, holding the members of
    /// ITriggerTemplate.
    /// </summary>
    public class TriggerTemplate : ITriggerTemplate
    {
        public int Id { get; set; }
        public string MallCode { get; set; }
        public int TriggerTypeId { get; set; }
        public string Field { get; set; }
        public string FromValue { get; set; }
        public string ToValue { get; set; }
        public int? CampaignId { get; set; }

        /// <summary>
        /// Nullable, so a template need not name a member filter.
        /// </summary>
        public System.Guid? MemberFilterId { get; set; }
        public string TemplateContent { get; set; }
        public bool IsActive { get; set; }

        public string CreatedBy { get; set; }
        public System.DateTime CreatedDateTime { get; set; }
        public string UpdatedBy { get; set; }
        /// <summary>
        /// Nullable, unlike CreatedDateTime, so a template may carry no update stamp.
        /// </summary>
        public System.DateTime? UpdatedDateTime { get; set; }
    }
}
