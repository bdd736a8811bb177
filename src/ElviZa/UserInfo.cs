namespace ElviZa
{
    /// <summary>
    /// Kết quả API trả về chứa token phiên làm việc
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// Holds the session token from the API result. Nothing here checks it for null or empty.
        /// </summary>
        public string token { get; set; }
    }
}
