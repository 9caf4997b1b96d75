/*
 * Contract for a mall's trigger template: a trigger type, a watched field with from and to values,
 * an optional campaign and member filter, the template content, an active flag and created and
 * updated audit fields, where the update time is nullable.
 */
namespace Models
{
    public interface ITriggerTemplate
    {
        int Id { get; set; }
        string MallCode { get; set; }
        int TriggerTypeId { get; set; }
        string Field { get; set; }
        string FromValue { get; set; }
        string ToValue { get; set; }
        int? CampaignId { get; set; }
        
        System.Guid? MemberFilterId { get; set; }
        string TemplateContent { get; set; }
        bool IsActive { get; set; }

        string CreatedBy { get; set; }
        System.DateTime CreatedDateTime { get; set; }
        string UpdatedBy { get; set; }
        System.DateTime? UpdatedDateTime { get; set; }
    }
}
