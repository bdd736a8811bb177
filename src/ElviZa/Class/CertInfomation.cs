/*
 * Holds one certificate's details as strings: tax code, company name, serial number, validity
 * start and end, and the fields mst, C, S and MSTUID.
 */
namespace ElviZa.Class
{
    public class CertInfomation
    {
        public string taxcode { get; set; }
        public string company_name { get; set; }
        public string serialnumber { get; set; }
        public string valid_from { get; set; }
        public string valid_to { get; set; }
        public string mst { get; set; }
        public string C { get; set; }
        public string S { get; set; }
        public string MSTUID { get; set; }
    }//我的证书结构
}
