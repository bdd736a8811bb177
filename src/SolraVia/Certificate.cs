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
                var certificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(System.Text.Encoding.UTF8.GetBytes(base64Cert));
                if (certificate != null)
                {
                    var Subjects = certificate.SubjectName.Name.Split(',').Select(s => s.Trim()).ToList();

                    for (int i = 0; i < Subjects.Count; i++)
                    {
                        switch (Subjects[i].Contains("CN="))
                        {
                            case true:
                                this.subject = Subjects[i].Replace("CN=", "");
                                break;
                            default:
                                break;
                        }
                        switch (Subjects[i].Contains("C="))
                        {
                            case true:
                                this.country = Subjects[i].Replace("C=", "");
                                break;
                            default:
                                break;
                        }
                        switch (Subjects[i].Contains("S="))
                        {
                            case true:
                                this.province = Subjects[i].Replace("S=", "");
                                break;
                            default:
                                break;
                        }
                        switch (Subjects[i].Contains("OID.0.9.2342.19200300.100.1.1="))
                        {
                            case true:
                                this.uid = Subjects[i].Replace("OID.0.9.2342.19200300.100.1.1=", "");
                                break;
                            default:
                                break;
                        }
                    }
                    this.start = certificate.NotBefore.ToString();
                    this.end = certificate.NotAfter.ToString();
                    this.serialNumber = certificate.GetSerialNumberString().ToLower();
                    this.signatureAlgorithm = certificate.SignatureAlgorithm.FriendlyName;
                }
            }
            catch (Exception)
            {
                throw new ArgumentNullException();
            }
		}
	}
}
