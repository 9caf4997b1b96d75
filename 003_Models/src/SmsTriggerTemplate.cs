/*
 * Adds nothing to TriggerTemplate; it only gives SMS templates their own type.
 */
namespace Models
{
    public class SmsTriggerTemplate : TriggerTemplate
    {
    }
}
