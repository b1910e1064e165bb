using System.Linq;

namespace SeldaTec.Commons
{
    public static class StringArrayHelper
    {
        /// <summary>
        /// The same fields in lower case.
        /// </summary>
        public static string[] setToLower(this string[] fields)
        {
            return fields.Select(f => f?.ToLower()).ToArray();
        }
    }
}
