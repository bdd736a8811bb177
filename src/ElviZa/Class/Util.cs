namespace ElviZa.Class
{
    using System;
    using System.Linq;
    using System.Web.Script.Serialization;
    using System.Security;

    public class Util
    {
        private static string guideId = "YOUR_GUIDE_ID";
        private static SecureString sec_pass = new SecureString();


        /// <summary>
        /// Rebuilds sec_pass from guideId on every call and makes it read-only. SubConnect serves
        /// requests only when this value passes its own check.
        /// </summary>
        private static SecureString makeSecureString()
        {
            string guid = guideId;

            sec_pass = new SecureString();
            Array.ForEach(guid.ToArray(), sec_pass.AppendChar); //method group style

            sec_pass.MakeReadOnly();

            return sec_pass;
        }
        /// <summary>
        /// lấy thời gian internet
        /// </summary>
        /// <returns></returns>
        public static DateTime GetTimeNow()
        {
            try
            {
                SubConnect sub = new SubConnect(makeSecureString());
                // The server time text is parsed, read as machine-local time, and converted to SE
                // Asia Standard Time.
                return ConvertLocalToUTCwithTimeZone(DateTime.Parse(sub.GetTimeNow()));
            }
            catch (Exception)
            {
                // Any failure, from network to parsing, falls back to the machine's local clock.
                return DateTime.Now;
            }
        }
        public static DateTime ConvertLocalToUTCwithTimeZone(DateTime localDateTime)
        {
            // With Unspecified kind the conversion reads the value as machine-local time. On a UTC
            // machine, for example, 10:00 becomes 17:00.
            localDateTime = DateTime.SpecifyKind(localDateTime, DateTimeKind.Unspecified);
            return TimeZoneInfo.ConvertTimeBySystemTimeZoneId(localDateTime, "SE Asia Standard Time");
        }
        /// <summary>
        /// Tùy biến các tham số cho phép kích hoạt activeX trên trình duyệt
        /// </summary>
        public static void CustomizeIEActiveX()
        {
            // All three settings target zone 2 (Trusted sites), so they apply to hosts mapped to
            // that zone, such as those added by AddTrustedSites.
            IEOptions.Security.SetCustomLevelSetting((int)IEOptions.Security.Zones.Trusted_sites_Zone, (int)IEOptions.Security.CustomLevelSettings.ActiveX_plugins_Download_signed_ActiveX_controls, (int)IEOptions.Security.Values.Enable);
            IEOptions.Security.SetCustomLevelSetting((int)IEOptions.Security.Zones.Trusted_sites_Zone, (int)IEOptions.Security.CustomLevelSettings.ActiveX_plugins_Initialize_and_script_ActiveX_controls, (int)IEOptions.Security.Values.Enable);
            // Allow running the ActiveX object
            IEOptions.Security.SetCustomLevelSetting((int)IEOptions.Security.Zones.Trusted_sites_Zone, (int)IEOptions.Security.CustomLevelSettings.ActiveX_plugins_Run_ActiveX_controls_and_plug_ins, (int)IEOptions.Security.Values.Enable);
        }

        public Util()
        {
        }
    }
}
