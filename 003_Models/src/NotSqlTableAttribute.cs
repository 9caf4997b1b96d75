/*
 * Marker attribute for classes or structs that are not SQL tables.
 */
using System;

namespace Models
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class NotSqlTableAttribute : Attribute
    {
    }
}
