/*
 * Builds a lookup table that maps each human-readable UTC-offset label to an IANA time zone
 * identifier for Android and another for iOS. The single static method creates and fills a new
 * dictionary on every call, so no state is kept between calls and nothing has to be called first.
 * A caller picks a label, looks it up by that exact text, and then reads the identifier for the
 * platform it runs on. The Android and iOS identifiers are the same in most entries but differ in
 * some, so the two fields cannot be swapped for each other.
 */
using System.Collections.Generic;

namespace ElroTor.Helpers
{
    /// <summary>
    /// Being static, the class cannot be instantiated and holds no fields, so the table exists only
    /// as the value returned by the method below. Two calls give two separate dictionaries. Adding,
    /// removing or overwriting an entry in one returned dictionary is not visible to later callers.
    /// </summary>
    public static class TimeZoneDictionary
    {
        /// <summary>
        /// Returns a dictionary keyed by display label, with the same label stored again in the
        /// value's DisplayName. The key comparer is the default ordinal, case-sensitive string
        /// comparer, so a lookup has to match the text exactly, including parentheses, spaces, the
        /// colon in the offset and any trailing period. For example, "(UTC+05:45) Kathmandu" finds
        /// Asia/Kathmandu, but "(UTC+5:45) Kathmandu" or a lower-case version finds nothing. The
        /// indexer then throws KeyNotFoundException, while TryGetValue returns false. The
        /// dictionary is rebuilt on each call, so a caller that looks up often may want to keep the
        /// result.
        /// </summary>
        public static Dictionary<string, TimeZoneData> GetTimeZoneData()
        {
            // The collection initializer calls Add once per entry in the order written, so a
            // duplicated key would throw ArgumentException when the method runs, not when the code
            // compiles. Entries are written in ascending order of the offset in their labels, but
            // Dictionary does not promise an enumeration order, so a list shown to users needs its
            // own sort. Values are not unique. Both the Anadyr and the "Old"
            // Petropavlovsk-Kamchatsky labels map to Asia/Kamchatka, so a reverse lookup from
            // identifier to label can match more than one entry. The Etc/GMT+N identifiers follow
            // the POSIX sign rule, so the label "(UTC-11:00)" maps to Etc/GMT+11. The offset in
            // each label is fixed text and does not change with daylight saving. The actual offset
            // for a date has to come from resolving the identifier on the device. Labels are not
            // uniform either: one reads "(UTC)" with no signed offset, and others use half-hour or
            // 45-minute offsets such as 03:30, 05:45 and 12:45. Code that parses labels has to
            // handle both forms.
            var timeZoneDictionary = new Dictionary<string, TimeZoneData>
            {
                {"(UTC-12:00) International Date Line West", new TimeZoneData { DisplayName = "(UTC-12:00) International Date Line West", AndroidIdentifier = "Etc/GMT+12", iOSIdentifier = "Pacific/Pago_Pago" } },
                {"(UTC-11:00) Coordinated Universal Time-11", new TimeZoneData { DisplayName = "(UTC-11:00) Coordinated Universal Time-11", AndroidIdentifier = "Etc/GMT+11", iOSIdentifier = "Pacific/Midway" } },
                {"(UTC-10:00) Aleutian Islands", new TimeZoneData { DisplayName = "(UTC-10:00) Aleutian Islands", AndroidIdentifier = "America/Adak", iOSIdentifier = "America/Adak" } },
                {"(UTC-10:00) Hawaii", new TimeZoneData { DisplayName = "(UTC-10:00) Hawaii", AndroidIdentifier = "Pacific/Honolulu", iOSIdentifier = "Pacific/Honolulu" } },
                {"(UTC-09:30) Marquesas Islands", new TimeZoneData { DisplayName = "(UTC-09:30) Marquesas Islands", AndroidIdentifier = "Pacific/Marquesas", iOSIdentifier = "Pacific/Marquesas" } },
                {"(UTC-09:00) Alaska", new TimeZoneData { DisplayName = "(UTC-09:00) Alaska", AndroidIdentifier = "America/Anchorage", iOSIdentifier = "America/Anchorage" } },
                {"(UTC-09:00) Coordinated Universal Time-09", new TimeZoneData { DisplayName = "(UTC-09:00) Coordinated Universal Time-09", AndroidIdentifier = "Etc/GMT+9", iOSIdentifier = "Pacific/Gambier" } },
                {"(UTC-08:00) Baja California", new TimeZoneData { DisplayName = "(UTC-08:00) Baja California", AndroidIdentifier = "America/Tijuana", iOSIdentifier = "America/Tijuana" } },
                {"(UTC-08:00) Coordinated Universal Time-08", new TimeZoneData { DisplayName = "(UTC-08:00) Coordinated Universal Time-08", AndroidIdentifier = "Etc/GMT+8", iOSIdentifier = "America/Pitcairn" } },
                {"(UTC-08:00) Pacific Time (US & Canada)", new TimeZoneData { DisplayName = "(UTC-08:00) Pacific Time (US & Canada)", AndroidIdentifier = "America/Los_Angeles", iOSIdentifier = "America/Los_Angeles" } },
                {"(UTC-07:00) Arizona", new TimeZoneData { DisplayName = "(UTC-07:00) Arizona", AndroidIdentifier = "America/Phoenix", iOSIdentifier = "America/Phoenix" } },
                {"(UTC-07:00) Chihuahua, La Paz, Mazatlan", new TimeZoneData { DisplayName = "(UTC-07:00) Chihuahua, La Paz, Mazatlan", AndroidIdentifier = "America/Chihuahua", iOSIdentifier = "America/Chihuahua" } },
                {"(UTC-07:00) Mountain Time (US & Canada)", new TimeZoneData { DisplayName = "(UTC-07:00) Mountain Time (US & Canada)", AndroidIdentifier = "America/Denver", iOSIdentifier = "America/Denver" } },
                {"(UTC-06:00) Central America", new TimeZoneData { DisplayName = "(UTC-06:00) Central America", AndroidIdentifier = "America/Guatemala", iOSIdentifier = "America/Guatemala" } },
                {"(UTC-06:00) Central Time (US & Canada)", new TimeZoneData { DisplayName = "(UTC-06:00) Central Time (US & Canada)", AndroidIdentifier = "America/Chicago", iOSIdentifier = "America/Chicago" } },
                {"(UTC-06:00) Easter Island", new TimeZoneData { DisplayName = "(UTC-06:00) Easter Island", AndroidIdentifier = "Pacific/Easter", iOSIdentifier = "Pacific/Easter" } },
                {"(UTC-06:00) Guadalajara, Mexico City, Monterrey", new TimeZoneData { DisplayName = "(UTC-06:00) Guadalajara, Mexico City, Monterrey", AndroidIdentifier = "America/Mexico_City", iOSIdentifier = "America/Mexico_City" } },
                {"(UTC-06:00) Saskatchewan", new TimeZoneData { DisplayName = "(UTC-06:00) Saskatchewan", AndroidIdentifier = "America/Regina", iOSIdentifier = "America/Regina" } },
                {"(UTC-05:00) Bogota, Lima, Quito, Rio Branco", new TimeZoneData { DisplayName = "(UTC-05:00) Bogota, Lima, Quito, Rio Branco", AndroidIdentifier = "America/Bogota", iOSIdentifier = "America/Bogota" } },
                {"(UTC-05:00) Chetumal", new TimeZoneData { DisplayName = "(UTC-05:00) Chetumal", AndroidIdentifier = "America/Cancun", iOSIdentifier = "America/Cancun" } },
                {"(UTC-05:00) Eastern Time (US & Canada)", new TimeZoneData { DisplayName = "(UTC-05:00) Eastern Time (US & Canada)", AndroidIdentifier = "America/New_York", iOSIdentifier = "America/New_York" } },
                {"(UTC-05:00) Haiti", new TimeZoneData { DisplayName = "(UTC-05:00) Haiti", AndroidIdentifier = "America/Port-au-Prince", iOSIdentifier = "America/Port-au-Prince" } },
                {"(UTC-05:00) Havana", new TimeZoneData { DisplayName = "(UTC-05:00) Havana", AndroidIdentifier = "America/Havana", iOSIdentifier = "America/Havana" } },
                {"(UTC-05:00) Indiana (East)", new TimeZoneData { DisplayName = "(UTC-05:00) Indiana (East)", AndroidIdentifier = "America/Indiana/Indianapolis", iOSIdentifier = "America/Indianapolis" } },
                {"(UTC-05:00) Turks and Caicos", new TimeZoneData { DisplayName = "(UTC-05:00) Turks and Caicos", AndroidIdentifier = "America/Grand_Turk", iOSIdentifier = "America/Grand_Turk" } },
                {"(UTC-04:00) Asuncion", new TimeZoneData { DisplayName = "(UTC-04:00) Asuncion", AndroidIdentifier = "America/Asuncion", iOSIdentifier = "America/Asuncion" } },
                {"(UTC-04:00) Atlantic Time (Canada)", new TimeZoneData { DisplayName = "(UTC-04:00) Atlantic Time (Canada)", AndroidIdentifier = "America/Halifax", iOSIdentifier = "Atlantic/Bermuda" } },
                {"(UTC-04:00) Caracas", new TimeZoneData { DisplayName = "(UTC-04:00) Caracas", AndroidIdentifier = "America/Caracas", iOSIdentifier = "America/Caracas" } },
                {"(UTC-04:00) Cuiaba", new TimeZoneData { DisplayName = "(UTC-04:00) Cuiaba", AndroidIdentifier = "America/Cuiaba", iOSIdentifier = "America/Cuiaba" } },
                {"(UTC-04:00) Georgetown, La Paz, Manaus, San Juan", new TimeZoneData { DisplayName = "(UTC-04:00) Georgetown, La Paz, Manaus, San Juan", AndroidIdentifier = "America/Guyana", iOSIdentifier = "America/Guyana" } },
                {"(UTC-04:00) Santiago", new TimeZoneData { DisplayName = "(UTC-04:00) Santiago", AndroidIdentifier = "America/Santiago", iOSIdentifier = "America/Santiago" } },
                {"(UTC-03:30) Newfoundland", new TimeZoneData { DisplayName = "(UTC-03:30) Newfoundland", AndroidIdentifier = "America/St_Johns", iOSIdentifier = "America/St_Johns" } },
                {"(UTC-03:00) Araguaina", new TimeZoneData { DisplayName = "(UTC-03:00) Araguaina", AndroidIdentifier = "America/Araguaina", iOSIdentifier = "America/Araguaina" } },
                {"(UTC-03:00) Brasilia", new TimeZoneData { DisplayName = "(UTC-03:00) Brasilia", AndroidIdentifier = "America/Sao_Paulo", iOSIdentifier = "America/Sao_Paulo" } },
                {"(UTC-03:00) Cayenne, Fortaleza", new TimeZoneData { DisplayName = "(UTC-03:00) Cayenne, Fortaleza", AndroidIdentifier = "America/Cayenne", iOSIdentifier = "America/Cayenne" } },
                {"(UTC-03:00) City of Buenos Aires", new TimeZoneData { DisplayName = "(UTC-03:00) City of Buenos Aires", AndroidIdentifier = "America/Argentina/Buenos_Aires", iOSIdentifier = "America/Argentina/Buenos_Aires" } },
                {"(UTC-03:00) Greenland", new TimeZoneData { DisplayName = "(UTC-03:00) Greenland", AndroidIdentifier = "America/Godthab", iOSIdentifier = "America/Godthab" } },
                {"(UTC-03:00) Montevideo", new TimeZoneData { DisplayName = "(UTC-03:00) Montevideo", AndroidIdentifier = "America/Montevideo", iOSIdentifier = "America/Montevideo" } },
                {"(UTC-03:00) Punta Arenas", new TimeZoneData { DisplayName = "(UTC-03:00) Punta Arenas", AndroidIdentifier = "America/Punta_Arenas", iOSIdentifier = "America/Punta_Arenas" } },
                {"(UTC-03:00) Saint Pierre and Miquelon", new TimeZoneData { DisplayName = "(UTC-03:00) Saint Pierre and Miquelon", AndroidIdentifier = "America/Miquelon", iOSIdentifier = "America/Miquelon" } },
                {"(UTC-03:00) Salvador", new TimeZoneData { DisplayName = "(UTC-03:00) Salvador", AndroidIdentifier = "America/Bahia", iOSIdentifier = "America/Bahia" } },
                {"(UTC-02:00) Coordinated Universal Time-02", new TimeZoneData { DisplayName = "(UTC-02:00) Coordinated Universal Time-02", AndroidIdentifier = "Etc/GMT+2", iOSIdentifier = "America/Noronha" } },
                {"(UTC-01:00) Azores", new TimeZoneData { DisplayName = "(UTC-01:00) Azores", AndroidIdentifier = "Atlantic/Azores", iOSIdentifier = "Atlantic/Azores" } },
                {"(UTC-01:00) Cabo Verde Is.", new TimeZoneData { DisplayName = "(UTC-01:00) Cabo Verde Is.", AndroidIdentifier = "Atlantic/Cape_Verde", iOSIdentifier = "Atlantic/Cape_Verde" } },
                {"(UTC) Coordinated Universal Time", new TimeZoneData { DisplayName = "(UTC) Coordinated Universal Time", AndroidIdentifier = "Etc/UTC", iOSIdentifier = "Etc/UTC" } },
                {"(UTC+00:00) Dublin, Edinburgh, Lisbon, London", new TimeZoneData { DisplayName = "(UTC+00:00) Dublin, Edinburgh, Lisbon, London", AndroidIdentifier = "Europe/London", iOSIdentifier = "Europe/London" } },
                {"(UTC+00:00) Monrovia, Reykjavik", new TimeZoneData { DisplayName = "(UTC+00:00) Monrovia, Reykjavik", AndroidIdentifier = "Africa/Monrovia", iOSIdentifier = "Atlantic/Reykjavik" } },
                {"(UTC+00:00) Sao Tome", new TimeZoneData { DisplayName = "(UTC+00:00) Sao Tome", AndroidIdentifier = "Africa/Sao_Tome", iOSIdentifier = "Africa/Sao_Tome" } },
                {"(UTC+01:00) Casablanca", new TimeZoneData { DisplayName = "(UTC+01:00) Casablanca", AndroidIdentifier = "Africa/Casablanca", iOSIdentifier = "Africa/Casablanca" } },
                {"(UTC+01:00) Amsterdam, Berlin, Bern, Rome, Stockholm, Vienna", new TimeZoneData { DisplayName = "(UTC+01:00) Amsterdam, Berlin, Bern, Rome, Stockholm, Vienna", AndroidIdentifier = "Europe/Berlin", iOSIdentifier = "Europe/Berlin" } },
                {"(UTC+01:00) Belgrade, Bratislava, Budapest, Ljubljana, Prague", new TimeZoneData { DisplayName = "(UTC+01:00) Belgrade, Bratislava, Budapest, Ljubljana, Prague", AndroidIdentifier = "Europe/Belgrade", iOSIdentifier = "Europe/Belgrade" } },
                {"(UTC+01:00) Brussels, Copenhagen, Madrid, Paris", new TimeZoneData { DisplayName = "(UTC+01:00) Brussels, Copenhagen, Madrid, Paris", AndroidIdentifier = "Europe/Brussels", iOSIdentifier = "Europe/Brussels" } },
                {"(UTC+01:00) Sarajevo, Skopje, Warsaw, Zagreb", new TimeZoneData { DisplayName = "(UTC+01:00) Sarajevo, Skopje, Warsaw, Zagreb", AndroidIdentifier = "Europe/Sarajevo", iOSIdentifier = "Europe/Sarajevo" } },
                {"(UTC+01:00) West Central Africa", new TimeZoneData { DisplayName = "(UTC+01:00) West Central Africa", AndroidIdentifier = "Africa/Lagos", iOSIdentifier = "Africa/Lagos" } },
                {"(UTC+02:00) Amman", new TimeZoneData { DisplayName = "(UTC+02:00) Amman", AndroidIdentifier = "Asia/Amman", iOSIdentifier = "Asia/Amman" } },
                {"(UTC+02:00) Athens, Bucharest", new TimeZoneData { DisplayName = "(UTC+02:00) Athens, Bucharest", AndroidIdentifier = "Europe/Athens", iOSIdentifier = "Europe/Athens" } },
                {"(UTC+02:00) Beirut", new TimeZoneData { DisplayName = "(UTC+02:00) Beirut", AndroidIdentifier = "Asia/Beirut", iOSIdentifier = "Asia/Beirut" } },
                {"(UTC+02:00) Cairo", new TimeZoneData { DisplayName = "(UTC+02:00) Cairo", AndroidIdentifier = "Africa/Cairo", iOSIdentifier = "Africa/Cairo" } },
                {"(UTC+02:00) Chisinau", new TimeZoneData { DisplayName = "(UTC+02:00) Chisinau", AndroidIdentifier = "Europe/Chisinau", iOSIdentifier = "Europe/Chisinau" } },
                {"(UTC+02:00) Damascus", new TimeZoneData { DisplayName = "(UTC+02:00) Damascus", AndroidIdentifier = "Asia/Damascus", iOSIdentifier = "Asia/Damascus" } },
                {"(UTC+02:00) Gaza, Hebron", new TimeZoneData { DisplayName = "(UTC+02:00) Gaza, Hebron", AndroidIdentifier = "Asia/Gaza", iOSIdentifier = "Asia/Gaza" } },
                {"(UTC+02:00) Harare, Pretoria", new TimeZoneData { DisplayName = "(UTC+02:00) Harare, Pretoria", AndroidIdentifier = "Africa/Harare", iOSIdentifier = "Africa/Harare" } },
                {"(UTC+02:00) Helsinki, Kyiv, Riga, Sofia, Tallinn, Vilnius", new TimeZoneData { DisplayName = "(UTC+02:00) Helsinki, Kyiv, Riga, Sofia, Tallinn, Vilnius", AndroidIdentifier = "Europe/Helsinki", iOSIdentifier = "Europe/Helsinki" } },
                {"(UTC+02:00) Jerusalem", new TimeZoneData { DisplayName = "(UTC+02:00) Jerusalem", AndroidIdentifier = "Asia/Jerusalem", iOSIdentifier = "Asia/Jerusalem" } },
                {"(UTC+02:00) Kaliningrad", new TimeZoneData { DisplayName = "(UTC+02:00) Kaliningrad", AndroidIdentifier = "Europe/Kaliningrad", iOSIdentifier = "Europe/Kaliningrad" } },
                {"(UTC+02:00) Khartoum", new TimeZoneData { DisplayName = "(UTC+02:00) Khartoum", AndroidIdentifier = "Africa/Khartoum", iOSIdentifier = "Africa/Khartoum" } },
                {"(UTC+02:00) Tripoli", new TimeZoneData { DisplayName = "(UTC+02:00) Tripoli", AndroidIdentifier = "Africa/Tripoli", iOSIdentifier = "Africa/Tripoli" } },
                {"(UTC+02:00) Windhoek", new TimeZoneData { DisplayName = "(UTC+02:00) Windhoek", AndroidIdentifier = "Africa/Windhoek", iOSIdentifier = "Africa/Windhoek" } },
                {"(UTC+03:00) Baghdad", new TimeZoneData { DisplayName = "(UTC+03:00) Baghdad", AndroidIdentifier = "Asia/Baghdad", iOSIdentifier = "Asia/Baghdad" } },
                {"(UTC+03:00) Istanbul", new TimeZoneData { DisplayName = "(UTC+03:00) Istanbul", AndroidIdentifier = "Europe/Istanbul", iOSIdentifier = "Europe/Istanbul" } },
                {"(UTC+03:00) Kuwait, Riyadh", new TimeZoneData { DisplayName = "(UTC+03:00) Kuwait, Riyadh", AndroidIdentifier = "Asia/Kuwait", iOSIdentifier = "Asia/Kuwait" } },
                {"(UTC+03:00) Minsk", new TimeZoneData { DisplayName = "(UTC+03:00) Minsk", AndroidIdentifier = "Europe/Minsk", iOSIdentifier = "Europe/Minsk" } },
                {"(UTC+03:00) Moscow, St. Petersburg, Volgograd", new TimeZoneData { DisplayName = "(UTC+03:00) Moscow, St. Petersburg, Volgograd", AndroidIdentifier = "Europe/Moscow", iOSIdentifier = "Europe/Moscow" } },
                {"(UTC+03:00) Nairobi", new TimeZoneData { DisplayName = "(UTC+03:00) Nairobi", AndroidIdentifier = "Africa/Nairobi", iOSIdentifier = "Africa/Nairobi" } },
                {"(UTC+03:30) Tehran", new TimeZoneData { DisplayName = "(UTC+03:30) Tehran", AndroidIdentifier = "Asia/Tehran", iOSIdentifier = "Asia/Tehran" } },
                {"(UTC+04:00) Abu Dhabi, Muscat", new TimeZoneData { DisplayName = "(UTC+04:00) Abu Dhabi, Muscat", AndroidIdentifier = "Asia/Dubai", iOSIdentifier = "Asia/Dubai" } },
                {"(UTC+04:00) Astrakhan, Ulyanovsk", new TimeZoneData { DisplayName = "(UTC+04:00) Astrakhan, Ulyanovsk", AndroidIdentifier = "Europe/Astrakhan", iOSIdentifier = "Europe/Astrakhan" } },
                {"(UTC+04:00) Baku", new TimeZoneData { DisplayName = "(UTC+04:00) Baku", AndroidIdentifier = "Asia/Baku", iOSIdentifier = "Asia/Baku" } },
                {"(UTC+04:00) Izhevsk, Samara", new TimeZoneData { DisplayName = "(UTC+04:00) Izhevsk, Samara", AndroidIdentifier = "Europe/Samara", iOSIdentifier = "Europe/Samara" } },
                {"(UTC+04:00) Port Louis", new TimeZoneData { DisplayName = "(UTC+04:00) Port Louis", AndroidIdentifier = "Indian/Mauritius", iOSIdentifier = "Indian/Mauritius" } },
                {"(UTC+04:00) Saratov", new TimeZoneData { DisplayName = "(UTC+04:00) Saratov", AndroidIdentifier = "Europe/Saratov", iOSIdentifier = "Europe/Saratov" } },
                {"(UTC+04:00) Tbilisi", new TimeZoneData { DisplayName = "(UTC+04:00) Tbilisi", AndroidIdentifier = "Asia/Tbilisi", iOSIdentifier = "Asia/Tbilisi" } },
                {"(UTC+04:00) Volgograd", new TimeZoneData { DisplayName = "(UTC+04:00) Volgograd", AndroidIdentifier = "Europe/Volgograd", iOSIdentifier = "Europe/Volgograd" } },
                {"(UTC+04:00) Yerevan", new TimeZoneData { DisplayName = "(UTC+04:00) Yerevan", AndroidIdentifier = "Asia/Yerevan", iOSIdentifier = "Asia/Yerevan" } },
                {"(UTC+04:30) Kabul", new TimeZoneData { DisplayName = "(UTC+04:30) Kabul", AndroidIdentifier = "Asia/Kabul", iOSIdentifier = "Asia/Kabul" } },
                {"(UTC+05:00) Ashgabat, Tashkent", new TimeZoneData { DisplayName = "(UTC+05:00) Ashgabat, Tashkent", AndroidIdentifier = "Asia/Tashkent", iOSIdentifier = "Asia/Tashkent" } },
                {"(UTC+05:00) Ekaterinburg", new TimeZoneData { DisplayName = "(UTC+05:00) Ekaterinburg", AndroidIdentifier = "Asia/Yekaterinburg", iOSIdentifier = "Asia/Yekaterinburg" } },
                {"(UTC+05:00) Islamabad, Karachi", new TimeZoneData { DisplayName = "(UTC+05:00) Islamabad, Karachi", AndroidIdentifier = "Asia/Karachi", iOSIdentifier = "Asia/Karachi" } },
                {"(UTC+05:00) Qyzylorda", new TimeZoneData { DisplayName = "(UTC+05:00) Qyzylorda", AndroidIdentifier = "Asia/Qyzylorda", iOSIdentifier = "Asia/Qyzylorda" } },
                {"(UTC+05:30) Chennai, Kolkata, Mumbai, New Delhi", new TimeZoneData { DisplayName = "(UTC+05:30) Chennai, Kolkata, Mumbai, New Delhi", AndroidIdentifier = "Asia/Kolkata", iOSIdentifier = "Asia/Kolkata" } },
                {"(UTC+05:30) Sri Jayawardenepura", new TimeZoneData { DisplayName = "(UTC+05:30) Sri Jayawardenepura", AndroidIdentifier = "Asia/Colombo", iOSIdentifier = "Asia/Colombo" } },
                {"(UTC+05:45) Kathmandu", new TimeZoneData { DisplayName = "(UTC+05:45) Kathmandu", AndroidIdentifier = "Asia/Kathmandu", iOSIdentifier = "Asia/Kathmandu" } },
                {"(UTC+06:00) Astana", new TimeZoneData { DisplayName = "(UTC+06:00) Astana", AndroidIdentifier = "Asia/Almaty", iOSIdentifier = "Asia/Almaty" } },
                {"(UTC+06:00) Dhaka", new TimeZoneData { DisplayName = "(UTC+06:00) Dhaka", AndroidIdentifier = "Asia/Dhaka", iOSIdentifier = "Asia/Dhaka" } },
                {"(UTC+06:00) Omsk", new TimeZoneData { DisplayName = "(UTC+06:00) Omsk", AndroidIdentifier = "Asia/Omsk", iOSIdentifier = "Asia/Omsk" } },
                {"(UTC+06:30) Yangon (Rangoon)", new TimeZoneData { DisplayName = "(UTC+06:30) Yangon (Rangoon)", AndroidIdentifier = "Asia/Yangon", iOSIdentifier = "Asia/Yangon" } },
                {"(UTC+07:00) Bangkok, Hanoi, Jakarta", new TimeZoneData { DisplayName = "(UTC+07:00) Bangkok, Hanoi, Jakarta", AndroidIdentifier = "Asia/Bangkok", iOSIdentifier = "Asia/Bangkok" } },
                {"(UTC+07:00) Barnaul, Gorno-Altaysk", new TimeZoneData { DisplayName = "(UTC+07:00) Barnaul, Gorno-Altaysk", AndroidIdentifier = "Asia/Barnaul", iOSIdentifier = "Asia/Barnaul" } },
                {"(UTC+07:00) Hovd", new TimeZoneData { DisplayName = "(UTC+07:00) Hovd", AndroidIdentifier = "Asia/Hovd", iOSIdentifier = "Asia/Hovd" } },
                {"(UTC+07:00) Krasnoyarsk", new TimeZoneData { DisplayName = "(UTC+07:00) Krasnoyarsk", AndroidIdentifier = "Asia/Krasnoyarsk", iOSIdentifier = "Asia/Krasnoyarsk" } },
                {"(UTC+07:00) Novosibirsk", new TimeZoneData { DisplayName = "(UTC+07:00) Novosibirsk", AndroidIdentifier = "Asia/Novosibirsk", iOSIdentifier = "Asia/Novosibirsk" } },
                {"(UTC+07:00) Tomsk", new TimeZoneData { DisplayName = "(UTC+07:00) Tomsk", AndroidIdentifier = "Asia/Tomsk", iOSIdentifier = "Asia/Tomsk" } },
                {"(UTC+08:00) Beijing, Chongqing, Hong Kong, Urumqi", new TimeZoneData { DisplayName = "(UTC+08:00) Beijing, Chongqing, Hong Kong, Urumqi", AndroidIdentifier = "Asia/Shanghai", iOSIdentifier = "Asia/Shanghai" } },
                {"(UTC+08:00) Irkutsk", new TimeZoneData { DisplayName = "(UTC+08:00) Irkutsk", AndroidIdentifier = "Asia/Irkutsk", iOSIdentifier = "Asia/Irkutsk" } },
                {"(UTC+08:00) Kuala Lumpur, Singapore", new TimeZoneData { DisplayName = "(UTC+08:00) Kuala Lumpur, Singapore", AndroidIdentifier = "Asia/Kuala_Lumpur", iOSIdentifier = "Asia/Kuala_Lumpur" } },
                {"(UTC+08:00) Perth", new TimeZoneData { DisplayName = "(UTC+08:00) Perth", AndroidIdentifier = "Australia/Perth", iOSIdentifier = "Australia/Perth" } },
                {"(UTC+08:00) Taipei", new TimeZoneData { DisplayName = "(UTC+08:00) Taipei", AndroidIdentifier = "Asia/Taipei", iOSIdentifier = "Asia/Taipei" } },
                {"(UTC+08:00) Ulaanbaatar", new TimeZoneData { DisplayName = "(UTC+08:00) Ulaanbaatar", AndroidIdentifier = "Asia/Ulaanbaatar", iOSIdentifier = "Asia/Ulaanbaatar" } },
                {"(UTC+08:45) Eucla", new TimeZoneData { DisplayName = "(UTC+08:45) Eucla", AndroidIdentifier = "Australia/Eucla", iOSIdentifier = "Australia/Eucla" } },
                {"(UTC+09:00) Chita", new TimeZoneData { DisplayName = "(UTC+09:00) Chita", AndroidIdentifier = "Asia/Chita", iOSIdentifier = "Asia/Chita" } },
                {"(UTC+09:00) Osaka, Sapporo, Tokyo", new TimeZoneData { DisplayName = "(UTC+09:00) Osaka, Sapporo, Tokyo", AndroidIdentifier = "Asia/Tokyo", iOSIdentifier = "Asia/Tokyo" } },
                {"(UTC+09:00) Pyongyang", new TimeZoneData { DisplayName = "(UTC+09:00) Pyongyang", AndroidIdentifier = "Asia/Pyongyang", iOSIdentifier = "Asia/Pyongyang" } },
                {"(UTC+09:00) Seoul", new TimeZoneData { DisplayName = "(UTC+09:00) Seoul", AndroidIdentifier = "Asia/Seoul", iOSIdentifier = "Asia/Seoul" } },
                {"(UTC+09:00) Yakutsk", new TimeZoneData { DisplayName = "(UTC+09:00) Yakutsk", AndroidIdentifier = "Asia/Yakutsk", iOSIdentifier = "Asia/Yakutsk" } },
                {"(UTC+09:30) Adelaide", new TimeZoneData { DisplayName = "(UTC+09:30) Adelaide", AndroidIdentifier = "Australia/Adelaide", iOSIdentifier = "Australia/Adelaide" } },
                {"(UTC+09:30) Darwin", new TimeZoneData { DisplayName = "(UTC+09:30) Darwin", AndroidIdentifier = "Australia/Darwin", iOSIdentifier = "Australia/Darwin" } },
                {"(UTC+10:00) Brisbane", new TimeZoneData { DisplayName = "(UTC+10:00) Brisbane", AndroidIdentifier = "Australia/Brisbane", iOSIdentifier = "Australia/Brisbane" } },
                {"(UTC+10:00) Canberra, Melbourne, Sydney", new TimeZoneData { DisplayName = "(UTC+10:00) Canberra, Melbourne, Sydney", AndroidIdentifier = "Australia/Sydney", iOSIdentifier = "Australia/Sydney" } },
                {"(UTC+10:00) Guam, Port Moresby", new TimeZoneData { DisplayName = "(UTC+10:00) Guam, Port Moresby", AndroidIdentifier = "Pacific/Port_Moresby", iOSIdentifier = "Pacific/Port_Moresby" } },
                {"(UTC+10:00) Hobart", new TimeZoneData { DisplayName = "(UTC+10:00) Hobart", AndroidIdentifier = "Australia/Hobart", iOSIdentifier = "Australia/Hobart" } },
                {"(UTC+10:00) Vladivostok", new TimeZoneData { DisplayName = "(UTC+10:00) Vladivostok", AndroidIdentifier = "Asia/Vladivostok", iOSIdentifier = "Asia/Vladivostok" } },
                {"(UTC+10:30) Lord Howe Island", new TimeZoneData { DisplayName = "(UTC+10:30) Lord Howe Island", AndroidIdentifier = "Australia/Lord_Howe", iOSIdentifier = "Australia/Lord_Howe" } },
                {"(UTC+11:00) Bougainville Island", new TimeZoneData { DisplayName = "(UTC+11:00) Bougainville Island", AndroidIdentifier = "Pacific/Bougainville", iOSIdentifier = "Pacific/Bougainville" } },
                {"(UTC+11:00) Chokurdakh", new TimeZoneData { DisplayName = "(UTC+11:00) Chokurdakh", AndroidIdentifier = "Asia/Srednekolymsk", iOSIdentifier = "Asia/Srednekolymsk" } },
                {"(UTC+11:00) Magadan", new TimeZoneData { DisplayName = "(UTC+11:00) Magadan", AndroidIdentifier = "Asia/Magadan", iOSIdentifier = "Asia/Magadan" } },
                {"(UTC+11:00) Norfolk Island", new TimeZoneData { DisplayName = "(UTC+11:00) Norfolk Island", AndroidIdentifier = "Pacific/Norfolk", iOSIdentifier = "Pacific/Norfolk" } },
                {"(UTC+11:00) Sakhalin", new TimeZoneData { DisplayName = "(UTC+11:00) Sakhalin", AndroidIdentifier = "Asia/Sakhalin", iOSIdentifier = "Asia/Sakhalin" } },
                {"(UTC+11:00) Solomon Is., New Caledonia", new TimeZoneData { DisplayName = "(UTC+11:00) Solomon Is., New Caledonia", AndroidIdentifier = "Pacific/Guadalcanal", iOSIdentifier = "Pacific/Guadalcanal" } },
                {"(UTC+12:00) Anadyr, Petropavlovsk-Kamchatsky", new TimeZoneData { DisplayName = "(UTC+12:00) Anadyr, Petropavlovsk-Kamchatsky", AndroidIdentifier = "Asia/Kamchatka", iOSIdentifier = "Asia/Kamchatka" } },
                {"(UTC+12:00) Auckland, Wellington", new TimeZoneData { DisplayName = "(UTC+12:00) Auckland, Wellington", AndroidIdentifier = "Pacific/Auckland", iOSIdentifier = "Pacific/Auckland" } },
                {"(UTC+12:00) Fiji", new TimeZoneData { DisplayName = "(UTC+12:00) Fiji", AndroidIdentifier = "Pacific/Fiji", iOSIdentifier = "Pacific/Fiji" } },
                {"(UTC+12:00) Petropavlovsk-Kamchatsky - Old", new TimeZoneData { DisplayName = "(UTC+12:00) Petropavlovsk-Kamchatsky - Old", AndroidIdentifier = "Asia/Kamchatka", iOSIdentifier = "Asia/Kamchatka" } },
                {"(UTC+12:45) Chatham Islands", new TimeZoneData { DisplayName = "(UTC+12:45) Chatham Islands", AndroidIdentifier = "Pacific/Chatham", iOSIdentifier = "Pacific/Chatham" } },
                {"(UTC+13:00) Nuku'alofa", new TimeZoneData { DisplayName = "(UTC+13:00) Nuku'alofa", AndroidIdentifier = "Pacific/Tongatapu", iOSIdentifier = "Pacific/Tongatapu" } },
                {"(UTC+13:00) Samoa", new TimeZoneData { DisplayName = "(UTC+13:00) Samoa", AndroidIdentifier = "Pacific/Apia", iOSIdentifier = "Pacific/Apia" } },
                {"(UTC+14:00) Kiritimati Island", new TimeZoneData { DisplayName = "(UTC+14:00) Kiritimati Island", AndroidIdentifier = "Pacific/Kiritimati", iOSIdentifier = "Pacific/Kiritimati" } }
            };

            // Returns the newly built local dictionary, so the caller owns it and may change it
            // freely without affecting other callers.
            return timeZoneDictionary;
        }
    }
}
