using System.Configuration;
using System.IO;
using System.Net;
using System.Text;

namespace ElviZa
{
    /// <summary>
    /// Gửi dữ liệu JSON đến API web / API ký số (địa chỉ trong App.config: ApiWeb, ApiSign)
    /// </summary>
    public static class GetFromAPI
    {
        /// <summary>
        /// The config value is joined to the endpoint name with no separator, so ApiWeb and ApiSign
        /// must end with the needed path separator, e.g. a trailing "/".
        /// </summary>
        public static string GetDataFromApiWeb(string apiWeb, string json)
        {
            return Post(ConfigurationManager.AppSettings["ApiWeb"] + apiWeb, json);
        }

        public static string GetDataFromApiSign(string apiWeb, string json)
        {
            return Post(ConfigurationManager.AppSettings["ApiSign"] + apiWeb, json);
        }

        private static string Post(string url, string json)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json; charset=utf-8";
            byte[] data = Encoding.UTF8.GetBytes(json);
            // The request stream must be closed before GetResponse is called, and the using block
            // does this.
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            // GetResponse throws WebException for error HTTP statuses, so such replies reach
            // callers as exceptions, not as a body.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
