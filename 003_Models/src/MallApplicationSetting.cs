/*
 * Per-mall application record pairing a mall code and project name with a OneSignal app id and API
 * key, plus creation audit fields.
 */
#nullable disable

using System;

namespace Models;

public class MallApplicationSetting
{
    public string MallCode { get; set; }

    public string ProjectName { get; set; }

    public Guid OneSignalAppId { get; set; }

    public string OneSignalApiKey { get; set; }

    public string CreatedBy { get; set; }

    public DateTime CreatedDateTime { get; set; }
}
