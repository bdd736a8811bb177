/*
 * Converts a UTC time to SE Asia Standard Time, after first printing every system time zone id to
 * the console.
 */
using System;

namespace ElviZa.Class
{
    public class TimeUtil
    {
        public DateTime UTCToGMT7(DateTime utcTime)
        {
            DateTime result = DateTime.Now;
            /* Iterate through the TimeZoneInfo objects and write
               them out to the console */
            foreach (var timeZoneInfo in TimeZoneInfo.GetSystemTimeZones())
                Console.WriteLine(timeZoneInfo.Id);
            string szTimeZone = TimeZoneInfo.Local.Id;
            TimeSpan ts = TimeZoneInfo.FindSystemTimeZoneById("SE Asia Standard Time").BaseUtcOffset;
            // On other machines that zone's base offset is added directly, so 01:00 becomes 08:00;
            // ToLocalTime is used only when the local zone already matches.
            if (szTimeZone != "SE Asia Standard Time")
            {
                result = utcTime.Add(ts);
            }
            else
            {
                result = utcTime.ToLocalTime();
            }

            return result;
        }

    }
}
