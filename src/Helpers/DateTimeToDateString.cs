/*
 * Formats DateTime values as invariant-culture "yyyy-MM-dd HH:mm" text, which the API wrappers put
 * into query strings.
 */
using System.Globalization;

namespace ElroTor.Helpers
{
    public static class DateTimeToDateString
    {
        public static string Get(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }
        
        /// <summary>
        /// Produces the same string as Get.
        /// </summary>
        public static string GetAndHour(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }
    }
}
