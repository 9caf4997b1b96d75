using System;
using System.Linq.Expressions;

namespace Apollo.Helpers
{
    /// <summary>
    /// Names the property a lambda reads: () => member.EMail gives "EMail".
    /// </summary>
    public static class AttributeNameHelper
    {
        public static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}
