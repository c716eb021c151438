/*
 * Shifts times between UTC and the gym's local time by the whole hours in
 * Statics.GymInfo.TimeZone, plus one when the system zone named by Statics.GymInfo.TimeZoneId
 * reports daylight saving for the date. GetLocal adds that offset, GetUtc subtracts it, and
 * AddHours returns it.
 */
using System;

namespace ElroTor.Helpers
{
    public static class UtcToLocalTime
    {
        /// <summary>
        /// Example: TimeZone 2 on a daylight-saving date gives +3 hours, so 10:00 becomes 13:00.
        /// </summary>
        public static DateTime GetLocal(DateTime date)
        {
            if (TimeZoneInfo.FindSystemTimeZoneById(Statics.GymInfo.TimeZoneId).IsDaylightSavingTime(date))
            {
                date = date.AddHours(Statics.GymInfo.TimeZone + 1);
            }
            else
            {
                date = date.AddHours(Statics.GymInfo.TimeZone);
            }

            return date;

        }

        /// <summary>
        /// Daylight saving is checked on the date passed in, not on the result.
        /// </summary>
        public static DateTime GetUtc(DateTime date)
        {
            if (TimeZoneInfo.FindSystemTimeZoneById(Statics.GymInfo.TimeZoneId).IsDaylightSavingTime(date))
            {
                date = date.AddHours(-(Statics.GymInfo.TimeZone + 1));
            }
            else
            {
                date = date.AddHours(-Statics.GymInfo.TimeZone);
            }

            return date;

        }

        public static int AddHours(DateTime date)
        {
            var timezone = TimeZoneInfo.FindSystemTimeZoneById(Statics.GymInfo.TimeZoneId);

            int timeZoneAddHours = 0;

            if (timezone.IsDaylightSavingTime(date))
            {
                timeZoneAddHours = Statics.GymInfo.TimeZone + 1;
            }
            else
            {
                timeZoneAddHours = Statics.GymInfo.TimeZone;
            }

            return timeZoneAddHours;
        }
    }
}
