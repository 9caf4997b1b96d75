/*
 * Attaches a key string, set once through the constructor, to a property or field for naming its
 * Excel column.
 */
using System;

namespace Models;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public sealed class ExcelColumnNameKeyAttribute : Attribute
{
    public string Key { get; }

    public ExcelColumnNameKeyAttribute(string key)
    {
        Key = key;
    }
}
