/*
 * Describes one uploaded file using string properties only, size included: form field name,
 * original and stored names, encoding, MIME type, destination and path.
 */
namespace ElviZa.Class
{
    public class UploadFile
    {
        /// <summary>
        /// 文件属性
        /// </summary>
        public string fieldname { get; set; }
        public string originalname { get; set; }
        public string encoding { get; set; }
        public string mimetype { get; set; }
        public string destination { get; set; }
        public string filename { get; set; }
        public string path { get; set; }
        public string size { get; set; }
    }
}
