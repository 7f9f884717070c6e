using System.Collections.Generic;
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
    }
}
