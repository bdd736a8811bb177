namespace SolraVia.Model
{
    /// <summary>
    /// Thông tin lưu trữ dữ liệu Contact
    /// </summary>
    public class Contact
    {
        /// <summary>
        /// Mã liên hệ
        /// </summary>
        public string CT_ID { get; set; }
        /// <summary>
        /// Mã khách hàng trong phần mềm Lara
        /// </summary>
        public string CT_CSID { get; set; }
        /// <summary>
        /// Tên người liên hệ
        /// </summary>
        public string CT_NAME { get; set; }
        /// <summary>
        /// Chức vụ
        /// </summary>
        public string CT_POSITION { get; set; }
        /// <summary>
        /// Điện thoại
        /// </summary>
        public string CT_PHONE { get; set; }
        /// <summary>
        /// Mã fax
        /// </summary>
        public string CT_FAX { get; set; }
        /// <summary>
        /// Số CMND
        /// </summary>
        public string CT_IDNUM { get; set; }
        /// <summary>
        /// Mã yêu cầu
        /// </summary>
        public string REQ_ID { get; set; }
        /// <summary>
        /// Ngày cấp CMND
        /// </summary>
        public string CT_IDDATE { get; set; }
        /// <summary>
        /// Nơi cấp CMND
        /// </summary>
        public string CT_IDLOCATION { get; set; }
        /// <summary>
        /// Loại
        /// </summary>
        public string CT_TYPE { get; set; }
        /// <summary>
        /// Địa chỉ thường trú
        /// </summary>
        public string CT_RESADDR { get; set; }
        /// <summary>
        /// Email
        /// </summary>
        public string CT_EMAIL { get; set; }
        /// <summary>
        /// Di động
        /// </summary>
        public string CT_MOBILE { get; set; }
        /// <summary>
        /// Trạng thái
        /// </summary>
        public string CS_STATUS { get; set; }
    }
}
