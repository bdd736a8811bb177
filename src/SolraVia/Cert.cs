/*
 * Holds one certificate record: tax code, name, serial number, validity start and end, and an
 * approval status string.
 */
using System;

namespace SolraVia
{
    class Cert
    {
        public string customer_taxcode { set; get; }
        public string cs_name { set; get; }
        public string cert_serial { set; get; }
        public DateTime cert_validfrom { set; get; }
        public DateTime cert_validto { set; get; }
        public string status_appove { set; get; }
    }
}
