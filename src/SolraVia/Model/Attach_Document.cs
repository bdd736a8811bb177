namespace SolraVia.Model
{
    /// <summary>
    /// Thông tin lưu trữ dữ liệu Attach_Document
    /// </summary>
    public class Attach_Document
    {
        /// <summary>
        /// Mã tập tin
        /// </summary>
        public string ATTACH_ID { get; set; }
        /// <summary>
        /// Tên tập tin
        /// </summary>
        public string DOCUMENT_NAME { get; set; }
        /// <summary>
        /// Đường dẫn tập tin
        /// </summary>
        public string DOCUMENT_PATH { get; set; }
        /// <summary>
        /// Loại tập tin
        /// </summary>
        public string TYPE { get; set; }
        /// <summary>
        /// Mã cha
        /// </summary>
        public string PARENT_ID { get; set; }
        /// <summary>
        /// Ngày tạo
        /// </summary>
        public string CREATED_DATE { get; set; }
        /// <summary>
        /// Ngày ký
        /// </summary>
        public string SIGNED_DATE { get; set; }
        /// <summary>
        /// Mã mức khởi tạo/ký
        /// </summary>
        public string LEVEL_ID { get; set; }
        /// <summary>
        /// ĐKSD
        /// </summary>
        public string SIGNER { get; set; }
        /// <summary>
        /// Mã khách hàng
        /// </summary>
        public string CODE { get; set; }
        /// <summary>
        /// Mô tả
        /// </summary>
        public string DESCRIPTION { get; set; }
        /// <summary>
        /// Mã người dùng
        /// </summary>
        public string USER_ID { get; set; }
    }
}
