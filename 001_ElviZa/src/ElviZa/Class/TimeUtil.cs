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
            result = DateTime.Now;
            string szTimeZone = TimeZone.CurrentTimeZone.StandardName;
            TimeSpan ts = TimeZoneInfo.FindSystemTimeZoneById(szTimeZone).BaseUtcOffset;
            if (szTimeZone != "SE Asia Standard Time")
            {
                result = utcTime.Add(ts).ToLocalTime();
            }
            else
            {
                result = utcTime.ToLocalTime();
            }

            return result;
        }

    }
}
