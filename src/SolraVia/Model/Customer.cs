namespace SolraVia.Model
{
    /// <summary>
    /// Thông tin lưu trữ dữ liệu Customer
    /// </summary>
    public class Customer
    {
        /// <summary>
        /// Mã khách hàng
        /// </summary>
        public string CS_ID { get; set; }
        /// <summary>
        /// Mã số doanh nghiệp
        /// </summary>
        public string CS_BUSID { get; set; }
        /// <summary>
        /// Mã khách hàng trên token
        /// </summary>
        public string CS_CODE { get; set; }
        /// <summary>
        /// Tên khách hàng
        /// </summary>
        public string CS_NAME { get; set; }
        /// <summary>
        /// Địa chỉ đăng ký
        /// </summary>
        public string CS_REGADDR { get; set; }
        /// <summary>
        /// Địa chỉ thường trú
        /// </summary>
        public string CS_RESADDR { get; set; }
        /// <summary>
        /// Tỉnh/Thành phố
        /// </summary>
        public string CS_PROVINCE { get; set; }
        /// <summary>
        /// Quận/Huyện
        /// </summary>
        public string CS_DISTRICT { get; set; }
        /// <summary>
        /// Số CMND/Số thẻ
        /// </summary>
        public string CS_IDNUM { get; set; }
        /// <summary>
        /// Nơi cấp CMND
        /// </summary>
        public string CS_IDPLACE { get; set; }
        /// <summary>
        /// Ngày cấp
        /// </summary>
        public string CS_IDDATE { get; set; }
        /// <summary>
        /// Hạn sử dụng
        /// </summary>
        public string CS_IDEXPIRE { get; set; }
        /// <summary>
        /// Số cho phép nhập cảnh
        /// </summary>
        public string CS_PERMNO { get; set; }
        /// <summary>
        /// Ngày cho phép nhập cảnh
        /// </summary>
        public string CS_PERMDATE { get; set; }
        /// <summary>
        /// Mã số thuế
        /// </summary>
        public string CS_TIN { get; set; }
        /// <summary>
        /// Ngày sinh
        /// </summary>
        public string CS_BDATE { get; set; }
        /// <summary>
        /// Quốc tịch
        /// </summary>
        public string CS_NATIONALITY { get; set; }
        /// <summary>
        /// Điện thoại
        /// </summary>
        public string CS_PHONE { get; set; }
        /// <summary>
        /// Fax
        /// </summary>
        public string CS_FAX { get; set; }
        /// <summary>
        /// Di động
        /// </summary>
        public string CS_MOBILE { get; set; }
        /// <summary>
        /// Email
        /// </summary>
        public string CS_EMAIL { get; set; }
        /// <summary>
        /// Tên miền
        /// </summary>
        public string CS_DOMAIN { get; set; }
        /// <summary>
        /// Giấy phép miền
        /// </summary>
        public string CS_DOMLIC { get; set; }
        /// <summary>
        /// Tình trạng
        /// </summary>
        public string CS_STATUS { get; set; }
        /// <summary>
        /// Giới tính
        /// </summary>
        public string CS_SEX { get; set; }
        /// <summary>
        /// Tổ chức/Công ty
        /// </summary>
        public string CS_O1 { get; set; }
        /// <summary>
        /// Check loại chứng thư đặc biệt
        /// </summary>
        public string CS_O2 { get; set; }
        /// <summary>
        /// Địa điểm tổ chức
        /// </summary>
        public string CS_OFLOCATION { get; set; }
        /// <summary>
        /// Ghi chú
        /// </summary>
        public string CS_NOTE { get; set; }
        /// <summary>
        /// Người tạo
        /// </summary>
        public string CS_CREATER { get; set; }
        /// <summary>
        /// Ngày tạo
        /// </summary>
        public string CS_CRDATE { get; set; }
        /// <summary>
        /// Người cập nhật
        /// </summary>
        public string CS_MODIFIER { get; set; }
        /// <summary>
        /// Ngày cập nhật
        /// </summary>
        public string CS_MDDATE { get; set; }
        /// <summary>
        /// Cá nhân/Tổ chức
        /// </summary>
        public string CS_TYPE { get; set; }
        /// <summary>
        /// Đơn vị công tác
        /// </summary>
        public string CS_OU1 { get; set; }
        /// <summary>
        /// Số điện thoại ĐVCT
        /// </summary>
        public string CS_OU2 { get; set; }
        /// <summary>
        /// Số fax ĐVCT
        /// </summary>
        public string CS_OU3 { get; set; }
        /// <summary>
        /// Email ĐVCT
        /// </summary>
        public string CS_OU4 { get; set; }
        /// <summary>
        /// Địa chỉ ĐVCT
        /// </summary>
        public string CS_OU5 { get; set; }
        /// <summary>
        /// Khiếu nại
        /// </summary>
        public string CS_COMPLAIN { get; set; }
        /// <summary>
        /// Nơi sinh
        /// </summary>
        public string CS_PERPLACE { get; set; }
        /// <summary>
        /// TIN trong chứng thư x509
        /// </summary>
        public string CS_TIN_ORG { get; set; }
        /// <summary>
        /// Ghi chú mở rộng
        /// </summary>
        public string CS_NOTES { get; set; }
        /// <summary>
        /// Xóa
        /// </summary>
        public string ISDELETE { get; set; }
        /// <summary>
        /// Loại giấy tờ
        /// </summary>
        public string CS_IDTYPE { get; set; }
        /// <summary>
        /// Số serial chứng thư số
        /// </summary>
        public string CER_SERIAL { get; set; }
    }
}
