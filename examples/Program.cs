// One sub-command per public call: each calls the project's class with the arguments given
// and prints what comes back. Run under Mono: mono Example.exe COMMAND ARGS...
using System;
using System.IO;
using System.Security;
using ElviZa;
using ElviZa.Class;
using SolraVia;

static class Example
{
    static void Main(string[] a)
    {
        try
        {
            Run(a);
        }
        catch (Exception e)
        {
            Console.WriteLine(e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message);
        }
    }

    static void Run(string[] a)
    {
        var sub = new SubConnect(new SecureString());   // a caller without the guide ID
        switch (a[0])
        {
            case "hello":
                var o = new MyObject();
                o.OnUpdateString += data => Console.WriteLine("OnUpdateString: " + data);
                o.CustomProperty = a[1];
                Console.WriteLine("CustomProperty: " + o.CustomProperty);
                o.SayHello(a[1]);
                break;
            case "pkcs10-html": new WitreHTML().CreatePKCS10HTML(a[1]); Console.WriteLine(File.ReadAllText("PKCS10.html")); break;
            case "pkcs7-html": new WitreHTML().CreatePKCS7HTML(File.ReadAllText(a[1])); Console.WriteLine(File.ReadAllText("PKCS7.html")); break;
            case "trusted-site": Console.WriteLine(IEOptions.Security.AddTrustedSites(a[1], int.Parse(a[2]))); break;
            case "custom-level": Console.WriteLine(IEOptions.Security.SetCustomLevelSetting(int.Parse(a[1]), int.Parse(a[2]), int.Parse(a[3]))); break;
            case "customize-ie": Util.CustomizeIEActiveX(); Console.WriteLine("CustomizeIEActiveX: done"); break;
            case "create-request": Console.WriteLine(new TokenHandle().CreateRequest(a[1])); break;
            case "install-cert": Console.WriteLine(new TokenHandle().InstantCer(File.ReadAllText(a[1]))); break;
            case "tms": Console.WriteLine(new TokenHandle().CheckSerialNumberOnTMS(a[1])); break;
            case "revoke-status": Console.WriteLine(sub.CheckCertRevokerAppClient(a[1])); break;
            case "cert-by-otp": Console.WriteLine(sub.GetInfomationCertByOTP(a[1], a[2])); break;
            case "render": Console.WriteLine(sub.RenderCertification(a[1], a[2], a[3])); break;
            case "log-error": sub.AddLogGenCertError(a[1], a[2], a[3], a[4], a[5], a[6], a[7], a[8]); Console.WriteLine("AddLogGenCertError: sent"); break;
            case "delete-error": sub.DeleteError(a[1], a[2]); Console.WriteLine("DeleteError: sent"); break;
            case "token-version": Console.WriteLine("\"" + sub.GetTokenVersion(a[1]) + "\""); break;
            case "time-now": Console.WriteLine(Util.GetTimeNow()); break;
            case "to-se-asia": Console.WriteLine(Util.ConvertLocalToUTCwithTimeZone(DateTime.Parse(a[1]))); break;
            case "to-gmt7": Console.WriteLine(new TimeUtil().UTCToGMT7(DateTime.Parse(a[1]))); break;
            case "set-time":
                new SystemTime().SetSystemDateTime(DateTime.Parse(a[1]));
                Console.Write("SetSystemTime: " + File.ReadAllText(Environment.GetEnvironmentVariable("SYSTEMTIME_FILE")));
                break;
            case "set-zone":
                new SystemTime().SetSystemTimeZone(a[1], DateTime.Parse(a[2]));
                Console.Write("tzutil: " + File.ReadAllText(Environment.GetEnvironmentVariable("TZUTIL_FILE")));
                Console.Write("SetSystemTime: " + File.ReadAllText(Environment.GetEnvironmentVariable("SYSTEMTIME_FILE")));
                break;
            case "parse-cert":
                var c = new Certificate(File.ReadAllText(a[1]));
                Console.WriteLine(string.Join("\n", "subject: " + c.subject, "country: " + c.country, "province: " + c.province, "uid: " + c.uid,
                    "start: " + c.start, "end: " + c.end, "serialNumber: " + c.serialNumber, "signatureAlgorithm: " + c.signatureAlgorithm));
                break;
            default: Console.WriteLine("unknown command " + a[0]); break;
        }
    }
}
