/*
 * Works with the Windows CertEnroll COM objects and with one HTTP status endpoint. CreateRequest
 * creates a new exportable key in a named cryptographic provider and returns a base64 PKCS#10
 * request. InstantCer installs a base64 certificate response into the current user's context.
 * CheckSerialNumberOnTMS asks a configured URL for a token's status. Each method catches
 * exceptions raised inside its try block and returns a sentinel instead: "" from the two
 * enrollment calls, -1 from the status query.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.IO;
using System.Net;
using System.Web.Script.Serialization;
using System.Runtime.InteropServices;

namespace ElviZa
{
    public class TokenHandle
    {
        #region CreateRequest
        public string CreateRequest(string version)
        {
            // Objects are created by ProgID at run time and before the try block. An unregistered
            // ProgID makes GetTypeFromProgID return null, and CreateInstance then throws to the
            // caller instead of returning "".
            CERTENROLLLib.IX509CertificateRequestPkcs10 pkcs10 = (CERTENROLLLib.IX509CertificateRequestPkcs10)Activator.CreateInstance(Type.GetTypeFromProgID("X509Enrollment.CX509CertificateRequestPkcs10"));
            CERTENROLLLib.IX509PrivateKey privateKey = (CERTENROLLLib.IX509PrivateKey)Activator.CreateInstance(Type.GetTypeFromProgID("X509Enrollment.CX509PrivateKey"));
            CERTENROLLLib.CCspInformation csp = (CERTENROLLLib.CCspInformation)Activator.CreateInstance(Type.GetTypeFromProgID("X509Enrollment.CCspInformation"));
            CERTENROLLLib.CCspInformations csps = (CERTENROLLLib.CCspInformations)Activator.CreateInstance(Type.GetTypeFromProgID("X509Enrollment.CCspInformations"));
            CERTENROLLLib.CX500DistinguishedName subject = (CERTENROLLLib.CX500DistinguishedName)Activator.CreateInstance(Type.GetTypeFromProgID("X509Enrollment.CX500DistinguishedName"));
            CERTENROLLLib.CX509Enrollment enroll = (CERTENROLLLib.CX509Enrollment)Activator.CreateInstance(Type.GetTypeFromProgID("X509Enrollment.CX509Enrollment"));
            CERTENROLLLib.CObjectIds certExtensionOIDs = (CERTENROLLLib.CObjectIds)Activator.CreateInstance(Type.GetTypeFromProgID("X509Enrollment.CObjectIds"));
            CERTENROLLLib.CObjectId certOID = (CERTENROLLLib.CObjectId)Activator.CreateInstance(Type.GetTypeFromProgID("X509Enrollment.CObjectId"));
            CERTENROLLLib.CX509ExtensionKeyUsage keyUsageExtension = (CERTENROLLLib.CX509ExtensionKeyUsage)Activator.CreateInstance(Type.GetTypeFromProgID("X509Enrollment.CX509ExtensionKeyUsage"));
            CERTENROLLLib.CX509ExtensionEnhancedKeyUsage enhancedKeyUsageExtension = (CERTENROLLLib.CX509ExtensionEnhancedKeyUsage)Activator.CreateInstance(Type.GetTypeFromProgID("X509Enrollment.CX509ExtensionEnhancedKeyUsage"));
            string strCertRequest = "";
            try
            {
                // version is used as the provider name twice, here and as the key's ProviderName,
                // so it must exactly match an installed provider's name.
                csp.InitializeFromName(version);

                csps.Add(csp);
                // Asks for a new 1024-bit key-exchange key, not an existing one, and marks it
                // exportable.
                privateKey.Length = 1024;
                privateKey.KeySpec = CERTENROLLLib.X509KeySpec.XCN_AT_KEYEXCHANGE;
                privateKey.Existing = false;
                privateKey.ExportPolicy = CERTENROLLLib.X509PrivateKeyExportFlags.XCN_NCRYPT_ALLOW_EXPORT_FLAG;
                privateKey.ProviderName = version;

                // The key is generated in the user context; the empty string is the template name,
                // so no template is used.
                pkcs10.InitializeFromPrivateKey(CERTENROLLLib.X509CertificateEnrollmentContext.ContextUser, privateKey, "");
                // Every request carries the same fixed subject name.
                subject.Encode("CN=6AEK347fw8vWE424", CERTENROLLLib.X500NameFlags.XCN_CERT_NAME_STR_NONE);
                pkcs10.Subject = subject;
                pkcs10.SmimeCapabilities = true;

                enroll.InitializeFromRequest(pkcs10);
                // The request is returned as base64 text, which is what callers forward to the
                // server.
                strCertRequest = enroll.CreateRequest(CERTENROLLLib.EncodingType.XCN_CRYPT_STRING_BASE64);


            }
            catch (Exception e)
            {
                // Any failure, such as an unknown provider, gives "", so callers must test for an
                // empty result.
                strCertRequest = "";
            }
            return strCertRequest;
        }
        #endregion

        #region InstantCert
        public string InstantCer(string PKCS7)
        {
            // The enrollment object comes from a fixed CLSID rather than a ProgID and is cast to
            // CX509Enrollment.
            CERTENROLLLib.CX509Enrollment enroll = (CERTENROLLLib.CX509Enrollment)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("884E2046-217D-11DA-B2A4-000E7BBB2B09")));
            string result = "";
            try
            {
                enroll.Initialize(CERTENROLLLib.X509CertificateEnrollmentContext.ContextUser);
                // AllowNone accepts only a response that matches a request still pending for this
                // user, such as one from CreateRequest. BASE64_ANY accepts base64 text with or
                // without header lines.
                enroll.InstallResponse(CERTENROLLLib.InstallResponseRestrictionFlags.AllowNone, PKCS7, CERTENROLLLib.EncodingType.XCN_CRYPT_STRING_BASE64_ANY, "");
                // "1" means installed and "" means any failure; no other result is returned.
                result = "1";
            }
            catch (Exception e)
            {
                result = "";
            }
            return result;
        }
        #endregion

        #region CheckTMS
        public int CheckSerialNumberOnTMS(string serialnumber)
        {
            try
            {
                // The TmsUrl app setting is prefixed to a fixed path with the serial as the
                // tokenid query. If the setting is missing, the relative URI makes Create throw,
                // and the method returns -1.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["TmsUrl"] + "customers/getstatustmsnew?tokenid=" + serialnumber);
                request.KeepAlive = true;
                request.Method = "GET";

                // An HTTP error status makes GetResponse throw WebException, which also ends in
                // -1.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    // Returns 1 only when the whole body is exactly "1"; any other body, including
                    // "1" with a trailing newline, returns 0.
                    if (reader.ReadToEnd() == "1")
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            catch (Exception e)
            {
                return -1;
            }
        }
        #endregion
    }
}
