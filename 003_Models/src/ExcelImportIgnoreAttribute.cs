/*
 * Marker attribute for properties or fields to skip when importing from Excel.
 */
using System;

namespace Models
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ExcelImportIgnoreAttribute : Attribute
    {
    }
}
