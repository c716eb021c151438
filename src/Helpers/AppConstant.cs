namespace ElroTor.Helpers
{
    public static class AppConstant
    {
        /// <summary>
        /// Milliseconds since the Unix epoch of the given wall-clock minute read in the device's
        /// time zone, as the Android calendar provider stores dtstart/dtend. Seconds are zero.
        /// </summary>
        public static long GetDateTimeMS(int year, int month, int day, int hour, int minute)
        {
            return new DateTimeOffset(new DateTime(year, month, day, hour, minute, 0, DateTimeKind.Local)).ToUnixTimeMilliseconds();
        }
    }
}
