// Stand-in for the CA's web API, sign API and TMS server, which can't be reached here.
// A small HTTP server on 127.0.0.1 serving only the endpoints the program calls, its answers
// computed from a data file of certificates and TMS tokens (data.json) and from what it is sent.
//   POST {web}CheckCertRevokerAppClient   POST {web}GetInfomationCertByOTP
//   POST {web}AddLogGenCertError          POST {web}deleteerror
//   POST {sign}RenderCertification        GET  {tms}customers/getstatustmsnew?tokenid=ID
// with {web} = /api/, {sign} = /sign/, {tms} = /tms/ under the listening address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace CaApi
{
    public class CaApiServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly JavaScriptSerializer json = new JavaScriptSerializer();
        readonly Data data;

        /// <summary>The error entries kept by AddLogGenCertError and not yet deleted.</summary>
        public readonly List<Dictionary<string, object>> Errors = new List<Dictionary<string, object>>();

        public CaApiServer(string prefix, string dataFile)
        {
            data = json.Deserialize<Data>(File.ReadAllText(dataFile));
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string answer;
                lock (Errors) answer = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString["tokenid"], body);
                if (answer == null) context.Response.StatusCode = 404;
                byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        string Answer(string path, string tokenId, string body)
        {
            var request = body.Length == 0 ? new Dictionary<string, object>() : json.Deserialize<Dictionary<string, object>>(body);
            Func<string, string> field = name => request.ContainsKey(name) ? Convert.ToString(request[name]) : null;
            Certificate cert;
            switch (path)
            {
                case "/api/CheckCertRevokerAppClient":
                    cert = Find(c => Same(c.serialnumber, field("serialnumber")));
                    return cert == null ? "" : json.Serialize(new { cert.serialnumber, cert.isrevoke, cert.revoke_date });
                case "/api/GetInfomationCertByOTP":
                    cert = Find(c => Same(c.taxcode_idnum, field("idNumber")) && Same(c.otp, field("otp")));
                    if (cert == null) return "";
                    var x509 = new X509Certificate2(Encoding.ASCII.GetBytes(cert.pem));
                    return json.Serialize(new
                    {
                        cert.serialnumber,
                        taxcode = cert.taxcode_idnum,
                        cert.email,
                        company_name = x509.GetNameInfo(X509NameType.SimpleName, false),
                        valid_from = x509.NotBefore.ToString("yyyy-MM-dd HH:mm:ss"),
                        valid_to = x509.NotAfter.ToString("yyyy-MM-dd HH:mm:ss")
                    });
                case "/api/AddLogGenCertError":
                    Errors.Add(request);
                    Console.WriteLine("kept error of request " + field("request_id") + ": " + field("fulldata") + " (" + Errors.Count + " kept)");
                    return "1";
                case "/api/deleteerror":
                    int removed = Errors.RemoveAll(e => Convert.ToString(e["request_id"]) == field("request_id")
                        && (!e.ContainsKey("uniqueid") || Convert.ToString(e["uniqueid"]) == field("uniqueid")));
                    Console.WriteLine("deleted " + removed + " error(s) of request " + field("request_id") + " (" + Errors.Count + " kept)");
                    return removed.ToString();
                case "/sign/RenderCertification":
                    cert = Find(c => Same(c.serialnumber, field("serialnumber")) && Same(c.taxcode_idnum, field("taxcode_idnum")) && Same(c.email, field("email")));
                    return cert == null ? "" : cert.pem;
                case "/tms/customers/getstatustmsnew":
                    return data.tokens.Any(t => Same(t.tokenid, tokenId) && t.active) ? "1" : "0";
            }
            return null;
        }

        Certificate Find(Func<Certificate, bool> match)
        {
            return data.certificates.FirstOrDefault(match);
        }

        static bool Same(string known, string sent)
        {
            return sent != null && string.Equals(known, sent, StringComparison.OrdinalIgnoreCase);
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    public class Data
    {
        public List<Certificate> certificates { get; set; }
        public List<Token> tokens { get; set; }
    }

    public class Certificate
    {
        public string serialnumber { get; set; }
        public string taxcode_idnum { get; set; }
        public string email { get; set; }
        public string otp { get; set; }
        public string isrevoke { get; set; }
        public string revoke_date { get; set; }
        public string pem { get; set; }
    }

    public class Token
    {
        public string tokenid { get; set; }
        public bool active { get; set; }
    }

    static class Program
    {
        // Usage: mono CaApi.exe [PREFIX] [DATA FILE]; default http://127.0.0.1:8765/ and data.json beside it.
        static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8765/";
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json");
            using (new CaApiServer(prefix, data))
            {
                Console.WriteLine("CA API stand-in listening on " + prefix);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
