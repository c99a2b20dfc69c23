/*
 * Uploads one local file to the common file endpoint and turns the JSON reply into an UploadRoot.
 * UserHandlers.ChangeIcon reads the reply's data field as the stored file's id.
 */
using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.Helpers;
using System.Net;
using System.Text;

namespace FenroVia.SyvaNo.DataHandler
{
    public class UploadHandlers
    {
        /// <summary>
        /// There is one WebClient per instance. A WebClient handles one request at a time, so a
        /// single instance must not upload concurrently.
        /// </summary>
        private WebClient webClient = new WebClient();
        public UploadRoot UploadFile(string filePath)
        {
            // WebClient.UploadFile posts the file as multipart/form-data and returns the raw
            // response body as bytes.
            var bytes = webClient.UploadFile(LocationInfoModel.Host + "/file/common/file/upload", filePath);

            string result = Encoding.UTF8.GetString(bytes);
            // A blank reply returns null without attempting to parse it.
            if (string.IsNullOrWhiteSpace(result))
            {
                return null;
            }

            var resultRoot = JsonHelper.JsonSerializer<UploadRoot>(result);
            return resultRoot;
        }

        public class UploadRoot
        {
            /// <summary>
            /// success / error
            /// </summary>
            private string _result;
            public string result
            {
                get { return _result; }
                set { _result = value; }
            }

            /// <summary>
            /// xxxxxx-xxxxxx-xxxx-xxxx
            /// </summary>
            private string _data;
            public string data
            {
                get { return _data; }
                set { _data = value; }
            }
        }
    }
}
