/*
 * Named email template stored as raw text under a mall code with an integer id.
 */
#nullable disable

#pragma warning disable IDE1006

namespace Models;

public class MallEmailCampaignTemplate
{
    public int Id { get; set; }

    public string MallCode { get; set; }

    public string Name { get; set; }

    public string Template { get; set; }
}
