namespace SolraVia.Model
{
    /// <summary>
    /// Insert thông tin OTP gửi đến Email
    /// </summary>
    public class CLIENT_GEN
    {
        /// <summary>
        /// ID khóa chính
        /// </summary>
        public string CG_ID { get; set; }
        /// <summary>
        /// Tên người dùng
        /// </summary>
        public string CG_USER_ID { get; set; }
        /// <summary>
        /// Tên tài khoản
        /// </summary>
        public string CG_USER_NAME { get; set; }
        /// <summary>
        /// Mã OTP 
        /// </summary>
        public string CG_OTP { get; set; }
        /// <summary>
        /// Mã request
        /// </summary>
        public string CG_REQUEST_ID { get; set; }
        /// <summary>
        /// Thời gian tạo
        /// </summary>
        public string CG_TIME_CREATE { get; set; }
        /// <summary>
        /// Thời gian cập nhật
        /// </summary>
        public string CG_TIME_UPDATE { get; set; }
        /// <summary>
        /// Status = 1: đang xử lý, Status == 0: xử lý xong
        /// </summary>
        public string CG_STATUS { get; set; }
        /// <summary>
        /// Loại tính năng xử lý
        /// </summary>
        public string CG_GEN_TYPE { get; set; }
        /// <summary>
        /// Địa chỉ Email nhận OTP
        /// </summary>
        public string CG_EMAIL_SEND_OTP { get; set; }
        /// <summary>
        /// Token phiên làm việc
        /// </summary>
        public string token { get; set; }

    }
}
