using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Bellaria.Azure
{
    /// <summary>
    /// Builds the query part (without the "?") of MobileApp.Get calls.
    /// </summary>
    public static class AzureHelper
    {
        /// <summary>
        /// Null gives an empty value (the key is still sent), enums their name, numbers the
        /// invariant culture.
        /// </summary>
        public static string QueryBuilder(string key, object value)
        {
            return Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The pairs in the dictionary's order, joined with "&amp;".
        /// </summary>
        public static string QueryBuilder(Dictionary<string, object> parameters)
        {
            return string.Join("&", parameters.Select(pair => QueryBuilder(pair.Key, pair.Value)));
        }
    }
}
