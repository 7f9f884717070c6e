using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace TranssmartV2.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Treats a null source the same as an empty one, returning false instead of throwing.
        /// </summary>
        public static bool HasAny<TSource>(this IEnumerable<TSource> source)
        {
            return source != null && source.Any();
        }

        /// <summary>
        /// The [Description] text of an enum member, or its name where it has none.
        /// </summary>
        public static string GetStringValue(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return description?.Description ?? value.ToString();
        }
    }
}
