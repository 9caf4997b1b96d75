/*
 * Two marker attributes with no stored data; the ReadOnly constructor takes a flag but keeps
 * nothing.
 */
using System;

namespace Models
{
    public class ReadOnlyAttribute : Attribute
    {
        public ReadOnlyAttribute(bool isReadOnly = true)
        {
        }
    }

    public class ReadIgnoreAttribute : Attribute
    {
    }
}
