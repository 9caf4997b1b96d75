/*
 * Marker attribute for properties, used on InitialLogin in UserTokenInfo to flag it as not a SQL
 * column.
 */
using System;

namespace Models
{
    [AttributeUsage(AttributeTargets.Property)]
    public class NotSqlColumnAttribute : Attribute
    {
    }
}
