/*
 * Changes the machine's clock and time zone. SetSystemTimeZone runs tzutil to switch zones and
 * refreshes .NET's cached zone data. It then calls SetSystemDateTime, which shifts the given time
 * back seven hours and passes it to kernel32 SetSystemTime.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ElviZa.Class
{
    public class SystemTime
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern void SetSystemTime(ref SYSTEMTIME st);

        public struct SYSTEMTIME
        {
            public short wYear;
            public short wMonth;
            public short wDayOfWeek;
            public short wDay;
            public short wHour;
            public short wMinute;
            public short wSecond;
            public short wMilliseconds;
        }
        public void SetSystemDateTime(DateTime ServerDateTime)
        {
            // SetSystemTime takes UTC, so the input is read as UTC+7 wall-clock time: 14:30
            // becomes 07:30 the same day, and 03:00 becomes 20:00 the day before.
            ServerDateTime = ServerDateTime.AddHours(-7).AddMinutes(0);
            SYSTEMTIME st = new SYSTEMTIME();

            st.wYear = (short)ServerDateTime.Year;
            st.wMonth = (short)ServerDateTime.Month;
            st.wDay = (short)ServerDateTime.Day;
            st.wHour = (short)ServerDateTime.Hour;
            st.wMinute = (short)ServerDateTime.Minute;
            st.wSecond = (short)ServerDateTime.Second;
            st.wMilliseconds = (short)ServerDateTime.Millisecond;


            SetSystemTime(ref st);
        }
        public void SetSystemTimeZone(string timeZoneId, DateTime dtServer)
        {

            // Double quotes are stripped so the id stays a single quoted argument; a null id
            // becomes an empty quoted string.
            ProcessStartInfo startInfo = new ProcessStartInfo() { FileName = "tzutil.exe", Arguments = "/s \"" + (timeZoneId ?? "").Replace("\"", "") + "\"", UseShellExecute = false, CreateNoWindow = true };
            using Process proc = Process.Start(startInfo);
            // If no process is started, the cache is not cleared and the clock is not set.
            if (proc != null)
            {
                proc.WaitForExit();
                //Clear the internal cache to force the next call to TimeZoneInfo.Local to get the new timezone
                TimeZoneInfo.ClearCachedData();
                SetSystemDateTime(dtServer);
            }
        }

    }
}
