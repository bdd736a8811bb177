/*
 * Carries one attached document as string properties (id, name, path, type, parent id, dates,
 * level, signer, code, description, user id); SubConnect.InsertAttachDocument serializes it, so
 * these property names become the JSON keys.
 */
namespace ElviZa.Class
{
    public class AttachDocument
    {
        public string ATTACH_ID { get; set; }
        public string DOCUMENT_NAME { get; set; }
        public string DOCUMENT_PATH { get; set; }
        public string TYPE { get; set; }
        public string PARENT_ID { get; set; }
        public string CREATED_DATE { get; set; }
        public string SIGNED_DATE { get; set; }
        public string LEVEL_ID { get; set; }
        public string SIGNER { get; set; }
        public string CODE { get; set; }
        public string DESCRIPTION { get; set; }
        public string USER_ID { get; set; }
    }//文档清单里面的一个文档的结构
}
