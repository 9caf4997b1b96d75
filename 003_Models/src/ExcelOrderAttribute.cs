/*
 * Gives a property or field an integer position, kept in the public Order field, for Excel column
 * ordering.
 */
using System;

namespace Models;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class ExcelOrderAttribute : Attribute
{
    public int Order;

    public ExcelOrderAttribute(int order)
    {
        Order = order;
    }
}
