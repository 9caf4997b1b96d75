/*
 * Bundles one member with its tags, the lookup lists for occupations, member types and country,
 * city, county and district, and the digital-permit flag. Each list is null until assigned.
 */
#nullable disable

using System.Collections.Generic;

namespace Models;
public class MemberDetailBatchModel
{
    public Member Member { get; set; }

    public IList<Tag> MemberTags { get; set; }

    public IList<Occupation> Occupations { get; set; }

    public IList<MemberType> MemberTypes { get; set; }

    public IList<LocationCountry> Countries { get; set; }

    public IList<LocationCity> Cities { get; set; }

    public IList<LocationCounty> Counties { get; set; }

    public IList<LocationDistrict> Districts { get; set; }

    public bool DigitalPermitIsEnabled { get; set; }
}
