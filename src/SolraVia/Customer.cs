/*
 * Holds one customer request record, with every value, including dates, status and flags, kept as
 * a string. Under Newtonsoft.Json's default settings, each property maps to a JSON key spelled
 * exactly like the property name.
 */
using Newtonsoft.Json;

namespace SolraVia
{
    class Customer
    {
        public string customer_name { set; get; }
        public string customer_package_name { set; get; }
        public string customer_package_type { set; get; }
        public string customer_province { set; get; }
        public string customer_cert_time { set; get; }
        public string customer_taxcode { set; get; }
        public string token { set; get; }
        public string request_id { set; get; }
        public string create_date { set; get; }
        public string status { set; get; }
        public string isdeleteold { set; get; }
        public string certold { set; get; }
        public string cs_name { set; get; }
    }
}
