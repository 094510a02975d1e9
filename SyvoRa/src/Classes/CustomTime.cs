using System;

namespace SyvoRa.Classes
{
    public static class CustomTime
    {
        /// <summary>
        /// The server's current time.
        /// </summary>
        public static DateTime Get()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// The time in the zone of the given TimeZoneInfo id; unchanged for an empty id.
        /// </summary>
        public static DateTime GetUserDateTime(string timeZoneId, DateTime time)
        {
            return string.IsNullOrEmpty(timeZoneId) ? time : TimeZoneInfo.ConvertTime(time, TimeZoneInfo.FindSystemTimeZoneById(timeZoneId));
        }
    }
}
