namespace SolraVia.Model
{
    /// <summary>
    /// Thông tin lưu trữ dữ liệu Certification_of_Signature
    /// </summary>
    public class Cert_Extend
    {
        /// <summary>
        /// ID trong mã bảo mật
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// Mã khách hàng trong phần mềm Lara
        /// </summary>
        public string CER_CSID { get; set; }
        /// <summary>
        /// Mã khách hàng trên token
        /// </summary>
        public string CER_TOKENID { get; set; }
        /// <summary>
        /// Số serial của chứng thư số
        /// </summary>
        public string CER_SERIAL { get; set; }
        /// <summary>
        /// Ngày bắt đầu sử dụng của chứng thư số
        /// </summary>
        public string CER_VALIDFR { get; set; }
        /// <summary>
        /// Ngày kết thúc sử dụng của chứng thư số
        /// </summary>
        public string CER_VALIDTO { get; set; }
        /// <summary>
        /// Số tháng còn lại trong hợp đồng
        /// </summary>
        public string CER_CONTRACTTO { get; set; }
        /// <summary>
        /// Số tháng yêu cầu gia hạn chứng thư số
        /// </summary>
        public string MONTH_EXTEND { get; set; }
        /// <summary>
        /// Tình trạng gia hạn
        /// </summary>
        public string EXTEND_STATUS { get; set; }
        /// <summary>
        /// Số Serial của chứng thư số gia hạn
        /// </summary>
        public string CER_SERIAL_EXTEND { get; set; }
        /// <summary>
        /// Mã số thuế khách hàng
        /// </summary>
        public string CS_TIN { get; set; }
        /// <summary>
        /// Số CMND của khách hàng
        /// </summary>
        public string CS_IDNUM { get; set; }
        /// <summary>
        /// Tên khách hàng
        /// </summary>
        public string CS_TYPE { get; set; }
        /// <summary>
        /// Tình trạng thu hồi
        /// </summary>
        public string ISREVOKE { get; set; }
        /// <summary>
        /// Ngày thu hồi
        /// </summary>
        public string CERT_REVOKE_DATE { get; set; }
    }
}
