/*
 * Reads a certificate from a string and copies selected subject attributes, validity dates, serial
 * number and signature algorithm name into public fields. All parsing happens in the constructor;
 * id, DayPlus and customerId are left at their defaults.
 */
using System;
using System.Linq;
using System.Web;
using System.Windows.Forms;
namespace SolraVia
{
	public class Certificate
	{
		public int id;

		public string subject;

		public string start;

		public string end;

		public string serialNumber;

		public string uid;

		public string signatureAlgorithm;

		public string country;

		public string province;

		public int DayPlus;

		public string customerId;

		public Certificate(string base64Cert)
		{
            try
            {
                // The string's UTF-8 bytes go to the X509Certificate2 byte-array constructor,
                // which does the actual parsing.
                var certificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(System.Text.Encoding.UTF8.GetBytes(base64Cert));
                if (certificate != null)
                {
                    // Splitting on commas yields parts such as "CN=Name" and "C=VN", each trimmed
                    // of spaces.
                    var Subjects = certificate.SubjectName.Name.Split(',').Select(s => s.Trim()).ToList();

                    // Every part is checked against every prefix, so a repeated attribute keeps
                    // its last value.
                    for (int i = 0; i < Subjects.Count; i++)
                    {
                        if (Subjects[i].Contains("CN="))
                            this.subject = Subjects[i].Replace("CN=", "");
                        if (Subjects[i].Contains("C="))
                            this.country = Subjects[i].Replace("C=", "");
                        if (Subjects[i].Contains("S="))
                            this.province = Subjects[i].Replace("S=", "");
                        // This OID is the standard UID attribute, printed in dotted form.
                        if (Subjects[i].Contains("OID.0.9.2342.19200300.100.1.1="))
                            this.uid = Subjects[i].Replace("OID.0.9.2342.19200300.100.1.1=", "");
                    }
                    // NotBefore and NotAfter are local times, formatted as text in the current
                    // culture.
                    this.start = certificate.NotBefore.ToString();
                    this.end = certificate.NotAfter.ToString();
                    // Hex serial, lowercased so later string comparisons are case-consistent.
                    this.serialNumber = certificate.GetSerialNumberString().ToLower();
                    this.signatureAlgorithm = certificate.SignatureAlgorithm.FriendlyName;
                }
            }
            catch (Exception)
            {
                // Any parse failure is rethrown as ArgumentNullException, and the original
                // exception is discarded.
                throw new ArgumentNullException();
            }
		}
	}
}
