/*
 * Child entry with its own Guid id, carrying the same mobile phone and mall code pair as Member,
 * plus optional gender and birth date.
 */
#nullable disable

using System;

namespace Models;

public class MemberChild
{
    public Guid Id { get; set; }

    public string MobilePhone { get; set; }

    public string MallCode { get; set; }

    public string Name { get; set; }

    public int? Gender { get; set; }

    public DateTime? BirthDate { get; set; }
}
