/*
 * Marker attribute for properties or fields to leave out of Excel handling.
 */
using System;

namespace Models;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class ExcelIgnoreAttribute : Attribute
{
}
