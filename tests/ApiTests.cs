using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using CaApi;
using ElviZa;
using ElviZa.Class;
using SecureClass;
using Xunit;

namespace SolraVia.Tests
{
    // SubConnect and TokenHandle against the CA API stand-in (stubs/CaApi), started here on the
    // address that the tests' App.config names, or against a test's own Responder.
    [Collection("api")]
    public class ApiTests
    {
        public const string Prefix = "http://127.0.0.1:8766/";

        static CaApiServer StandIn()
        {
            return new CaApiServer(Prefix, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));
        }

        static SecureString Key(string text)
        {
            var key = new SecureString();
            foreach (char c in text) key.AppendChar(c);
            return key;
        }

        // Not the guide ID: the calls behind it refuse, the others still reach the server.
        readonly SubConnect sub = new SubConnect(Key("another-key"));

        [Fact]
        public void CheckCertRevokerAppClient_GivesTheRevokeStateOfAKnownCertificate()
        {
            using (StandIn())
            {
                Assert.Contains("\"isrevoke\":\"1\"", sub.CheckCertRevokerAppClient("5401cafe0000beef"));
                Assert.Throws<KeyNotFoundException>(() => sub.CheckCertRevokerAppClient("00"));
            }
        }

        [Fact]
        public void GetInfomationCertByOTP_GivesTheCertificateWhenIdAndOtpMatch()
        {
            using (StandIn())
            {
                string info = sub.GetInfomationCertByOTP("0101234567", "123456");
                Assert.Contains("\"serialnumber\":\"543424871A82D342\"", info);
                Assert.Contains("\"company_name\":\"CÔNG TY TNHH ABC\"", info);
                Assert.Throws<KeyNotFoundException>(() => sub.GetInfomationCertByOTP("0101234567", "000000"));
            }
        }

        [Fact]
        public void RenderCertification_GivesThePemWhenSerialTaxCodeAndEmailMatch()
        {
            using (StandIn())
            {
                Assert.StartsWith("-----BEGIN CERTIFICATE-----", sub.RenderCertification("540101ab12cd34ef", "0101234567", "ketoan@abc.example"));
                Assert.Throws<KeyNotFoundException>(() => sub.RenderCertification("540101ab12cd34ef", "0101234567", "other@abc.example"));
            }
        }

        [Fact]
        public void AddLogGenCertError_IsKeptUntilDeleteErrorRemovesIt()
        {
            using (CaApiServer server = StandIn())
            {
                sub.AddLogGenCertError("lỗi tạo CTS", "0101234567", "FT2A000001", "CreateRequest", "SolraVia", "REQ-7", "123456", "gen");
                sub.AddLogGenCertError("lỗi khác", "0101234567", "FT2A000001", "InstantCer", "SolraVia", "REQ-8", "123456", "gen");
                Assert.Equal(new[] { "REQ-7", "REQ-8" }, server.Errors.Select(e => (string)e["request_id"]));
                Assert.Equal("lỗi tạo CTS", server.Errors[0]["fulldata"]);

                sub.DeleteError("REQ-7", "U1");

                Assert.Equal("REQ-8", Assert.Single(server.Errors)["request_id"]);
            }
        }

        [Fact]
        public void ServerAnswers_Minus2IsASecurityException_0IsATimeout()
        {
            // Responder answers every call with the same text, which isolates how SubConnect maps
            // "-2" and "0".
            using (new Responder("-2"))
                Assert.Throws<SecurityException>(() => sub.CheckCertRevokerAppClient("543424871A82D342"));
            using (new Responder("0"))
                Assert.Throws<TimeoutException>(() => sub.AddLogGenCertError("", "", "", "", "", "", "", ""));
        }

        [Fact]
        public void CheckSerialNumberOnTMS_ActiveInactiveAndNoServer()
        {
            var tokens = new TokenHandle();
            using (StandIn())
            {
                Assert.Equal(1, tokens.CheckSerialNumberOnTMS("FT2A000001"));
                Assert.Equal(0, tokens.CheckSerialNumberOnTMS("FT2A000002"));
            }
            Assert.Equal(-1, tokens.CheckSerialNumberOnTMS("FT2A000001"));
        }

        [Fact]
        public void WithAnotherKey_GuardedCallsRefuseAndSendNothing()
        {
            using (var responder = new Responder("1"))
            {
                Assert.Equal("", sub.RequestCertClient("pkcs10", "REQ-7", "FT2A000001", "123456"));
                Assert.False(sub.isExistTokenForExtendClient("FT2A000001", "543424871A82D342", "REQ-7", "0101234567", "123456"));
                Assert.Equal("-1", sub.GetInfomationRequestBySerialNumberSHA256("FT2A000001", "543424871A82D342"));
                // GetTimeNow is asserted here too: it still gives the current time, and the zero
                // request count shows it asked no server.
                Assert.InRange(Util.GetTimeNow(), DateTime.Now.AddSeconds(-5), DateTime.Now);
                Assert.Equal(0, responder.Requests);
            }
        }

        [Fact]
        public void IsEqualTo_ComparesTheCharacters()
        {
            Assert.True(Key("GUIDE-1").IsEqualTo(Key("GUIDE-1")));
            Assert.False(Key("GUIDE-1").IsEqualTo(Key("GUIDE-2")));
            // A key that is equal only as a prefix still counts as different.
            Assert.False(Key("GUIDE-1").IsEqualTo(Key("GUIDE-12")));
        }
    }
}
