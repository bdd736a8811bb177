using System;
using System.IO;
using ElviZa.Class;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolraVia.Tests
{
    // The public classes that Internet Explorer pages and other programs call. The clock and
    // time-zone calls run on the stand-ins: kernel32's SetSystemTime writes $SYSTEMTIME_FILE,
    // tzutil.exe writes $TZUTIL_FILE; the local zone is "SE Asia Standard Time" (stubs/with-stand-ins.sh).
    public class ElviZaTests : IDisposable
    {
        const string ZonesKey = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\";
        const string DomainsKey = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\ZoneMap\Domains\";
        readonly string dir = Path.Combine(Path.GetTempPath(), "elviza-" + Guid.NewGuid().ToString("N"));
        readonly string startDir = Directory.GetCurrentDirectory();

        public ElviZaTests()
        {
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("SYSTEMTIME_FILE", Path.Combine(dir, "systemtime.txt"));
            Environment.SetEnvironmentVariable("TZUTIL_FILE", Path.Combine(dir, "tzutil.txt"));
        }

        public void Dispose()
        {
            // The current directory goes back first, because WitreHTML's test moves it into dir,
            // which is deleted next.
            Directory.SetCurrentDirectory(startDir);
            Directory.Delete(dir, true);
            // Passing false keeps Dispose from throwing for tests that never created these keys.
            Registry.CurrentUser.DeleteSubKeyTree(DomainsKey + "solravia-test.example", false);
            Registry.CurrentUser.DeleteSubKeyTree(ZonesKey + "2", false);
        }

        [Fact]
        public void Certificate_ReadsTheFieldsOfAPemCertificate()
        {
            var cert = new Certificate(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "certificate.pem")));

            Assert.Equal("CÔNG TY TNHH ABC", cert.subject);
            Assert.Equal("VN", cert.country);
            Assert.Equal("Hà Nội", cert.province);
            // The certificate holds UTC times that Certificate shows in local time. The expected
            // value is built the same way, so the test passes in any zone.
            Assert.Equal(new DateTime(2026, 12, 10, 13, 57, 32, DateTimeKind.Utc).ToLocalTime().ToString(), cert.start);
            Assert.Equal(new DateTime(2036, 12, 7, 13, 57, 32, DateTimeKind.Utc).ToLocalTime().ToString(), cert.end);
            Assert.Equal("540101ab12cd34ef", cert.serialNumber);
            Assert.Equal("sha256RSA", cert.signatureAlgorithm);
            Assert.Throws<ArgumentNullException>(() => new Certificate("không phải chứng thư"));

            // the common name first in the subject, as most certificates have it
            cert = new Certificate(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "certificate-cn-first.pem")));
            Assert.Equal("NGUYỄN VĂN AN", cert.subject);
            Assert.Equal("Đà Nẵng", cert.province);
        }

        [Fact]
        public void MyObject_SayHelloRaisesOnUpdateString()
        {
            var activeX = new MyObject();
            string raised = null;
            activeX.OnUpdateString += data => raised = data;
            ((IActiveX)activeX).CustomProperty = "trang ký số";

            activeX.SayHello("Lan");

            Assert.Equal("Lan", raised);
            Assert.Equal("trang ký số", activeX.CustomProperty);
        }

        [Fact]
        public void WitreHTML_WritesBothPagesWithTheirPlaceholdersReplaced()
        {
            // WitreHTML writes PKCS10.html and PKCS7.html into the current directory.
            Directory.SetCurrentDirectory(dir);
            var html = new WitreHTML();

            html.CreatePKCS10HTML("Garrotia CSP v2");
            html.CreatePKCS7HTML("MIIPKCS7CHAIN");

            string pkcs10 = File.ReadAllText(Path.Combine(dir, "PKCS10.html"));
            Assert.Contains("Garrotia CSP v2", pkcs10);
            Assert.DoesNotContain("strProviderName", pkcs10);
            Assert.Contains("PKCS10.txt", pkcs10);
            Assert.DoesNotContain("txtFile", pkcs10);
            string pkcs7 = File.ReadAllText(Path.Combine(dir, "PKCS7.html"));
            Assert.Contains("MIIPKCS7CHAIN", pkcs7);
            Assert.DoesNotContain("strPKCS7FORWEB", pkcs7);
            Assert.Contains(@"\\PKCS7.txt", pkcs7);
        }

        [Fact]
        public void AddTrustedSites_WithAndWithoutSubdomain_AndWithoutProtocol()
        {
            Assert.StartsWith("success:", IEOptions.Security.AddTrustedSites("https://solravia-test.example", 2));
            Assert.StartsWith("success:", IEOptions.Security.AddTrustedSites("http://www.solravia-test.example", 2));
            // Without a scheme the URL is refused and nothing is written.
            Assert.StartsWith("failed:Invalid URL", IEOptions.Security.AddTrustedSites("solravia-test.example", 2));

            using (RegistryKey domain = Registry.CurrentUser.OpenSubKey(DomainsKey + "solravia-test.example"))
            {
                // The value is named after the scheme and holds the zone passed in. The www
                // subdomain gets its own subkey under the domain.
                Assert.Equal(2, domain.GetValue("https"));
                Assert.Equal(2, domain.OpenSubKey("www").GetValue("http"));
            }
        }

        [Fact]
        public void SetCustomLevelSetting_OnAnExistingZoneKey_AndFailsWhereItIsMissing()
        {
            // Deleted first so that a zone 2 key left by another test can't hide the failure on a
            // missing key.
            Registry.CurrentUser.DeleteSubKeyTree(ZonesKey + "2", false);
            Assert.StartsWith("failed:", IEOptions.Security.SetCustomLevelSetting(2, 1200, 0));

            Registry.CurrentUser.CreateSubKey(ZonesKey + "2").Close();
            Assert.Equal("success:ActiveX plugins Run ActiveX controls and plug ins : Disable", IEOptions.Security.SetCustomLevelSetting(2, 1200, -1));
            Assert.Equal(-1, Registry.CurrentUser.OpenSubKey(ZonesKey + "2").GetValue("1200"));
        }

        [Fact]
        public void CustomizeIEActiveX_EnablesTheThreeActiveXSettings()
        {
            using (RegistryKey zone = Registry.CurrentUser.CreateSubKey(ZonesKey + "2"))
                foreach (string setting in new[] { "1001", "1201", "1200" }) zone.SetValue(setting, 3);

            Util.CustomizeIEActiveX();

            using (RegistryKey zone = Registry.CurrentUser.OpenSubKey(ZonesKey + "2"))
                foreach (string setting in new[] { "1001", "1201", "1200" }) Assert.Equal(0, zone.GetValue(setting));
        }

        [Fact]
        public void SetSystemDateTime_HandsTheClockTheTimeSevenHoursEarlier()
        {
            // SetSystemTime takes UTC. In the local zone, UTC+7, 2026-12-10 03:15:42.250 becomes
            // 2026-12-09 20:15:42.250.
            new SystemTime().SetSystemDateTime(new DateTime(2026, 12, 10, 3, 15, 42, 250));

            Assert.Equal("2026-12-09 20:15:42.250", File.ReadAllText(Environment.GetEnvironmentVariable("SYSTEMTIME_FILE")).Trim());
        }

        [Fact]
        public void SetSystemTimeZone_HandsTzutilTheZoneThenSetsTheTime()
        {
            new SystemTime().SetSystemTimeZone("SE Asia Standard Time", new DateTime(2026, 12, 10, 8, 0, 0));

            Assert.Equal("SE Asia Standard Time", File.ReadAllText(Environment.GetEnvironmentVariable("TZUTIL_FILE")).Trim());
            // The time is set after the zone: 08:00 at UTC+7 is written as 01:00.
            Assert.Equal("2026-12-10 01:00:00.000", File.ReadAllText(Environment.GetEnvironmentVariable("SYSTEMTIME_FILE")).Trim());
        }

        /// <summary>
        /// Runs call with TZ set to zone. TimeZoneInfo caches the local zone, so the cache is
        /// cleared after each change. The finally block restores TZ even when call throws.
        /// </summary>
        static T InZone<T>(string zone, Func<T> call)
        {
            string localZone = Environment.GetEnvironmentVariable("TZ");
            try
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
                return call();
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", localZone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void ConvertLocalToUTCwithTimeZone_GivesTheTimeInSEAsia()
        {
            // With the PC on UTC, 01:30 comes back as 08:30, seven hours on.
            Assert.Equal(new DateTime(2026, 12, 10, 8, 30, 0), InZone("UTC", () => Util.ConvertLocalToUTCwithTimeZone(new DateTime(2026, 12, 10, 1, 30, 0))));
        }

        [Fact]
        public void UTCToGMT7_OnAPcInSEAsia_AndInAnotherZone()
        {
            Assert.Equal(new DateTime(2026, 12, 10, 8, 30, 0), new TimeUtil().UTCToGMT7(new DateTime(2026, 12, 10, 1, 30, 0, DateTimeKind.Utc)));
            // On a PC at UTC+9 the answer is still 08:30, so UTCToGMT7 does not follow the local
            // zone.
            Assert.Equal(new DateTime(2026, 12, 10, 8, 30, 0), InZone("Asia/Tokyo", () => new TimeUtil().UTCToGMT7(new DateTime(2026, 12, 10, 1, 30, 0, DateTimeKind.Utc))));
        }
    }
}
