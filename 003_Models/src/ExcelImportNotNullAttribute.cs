/*
 * Marker attribute for properties or fields that an Excel import must not leave null.
 */
using System;

namespace Models
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ExcelImportNotNullAttribute : Attribute
    {
    }
}
