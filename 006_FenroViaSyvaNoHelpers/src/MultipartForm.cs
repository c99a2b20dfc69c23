/*
 * Builds a multipart/form-data body as a list of parts in the constructor and sums its byte length
 * there. That lets a caller set Content-Length before WriteTo streams the same parts in 64 KB
 * chunks. Header and separator text are pre-encoded byte arrays, while file contents stay as
 * UpLoadFileInfo and are opened only while writing; PartLength and OpenPart handle both kinds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FenroVia.SyvaNo.Helpers
{
    /// <summary>
    /// multipart/form-data 请求体：表单字段和文件，按块写出并汇报已写字节数
    /// </summary>
    internal class MultipartForm
    {
        const int BufferSize = 64 * 1024;
        /// <summary>
        /// Built from the current tick count in hexadecimal; ContentType and every separator use
        /// this same value.
        /// </summary>
        readonly string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
        //每一段是 byte[] 或 UpLoadFileInfo
        readonly List<object> parts = new List<object>();

        /// <summary>
        /// 组织请求体
        /// </summary>
        /// <param name="fields">表单字段</param>
        /// <param name="files">文件</param>
        public MultipartForm(IEnumerable<KeyValuePair<string, string>> fields, IEnumerable<UpLoadFileInfo> files)
        {
            foreach (var field in fields)
            {
                // Each field is a boundary line, disposition header, blank line, value and CRLF.
                // The length counts UTF-8 bytes, so non-ASCII names and values add more than one
                // byte per character.
                parts.Add(Encoding.UTF8.GetBytes(string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n", boundary, field.Key, field.Value)));
            }
            foreach (var file in files)
            {
                parts.Add(Encoding.UTF8.GetBytes(string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: application/octet-stream\r\n\r\n", boundary, file.FieldName, file.FileName)));
                parts.Add(file);
                parts.Add(Encoding.UTF8.GetBytes("\r\n"));
            }
            // The closing delimiter is the boundary followed by two dashes.
            parts.Add(Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"));

            foreach (var part in parts)
            {
                Length += PartLength(part);
            }
        }

        /// <summary>
        /// 请求的 Content-Type
        /// </summary>
        public string ContentType
        {
            get { return "multipart/form-data; boundary=" + boundary; }
        }

        /// <summary>
        /// 请求体总字节数
        /// </summary>
        public long Length { get; private set; }

        /// <summary>
        /// 写出请求体，每写一块调用一次 progress(已写字节数)
        /// </summary>
        public void WriteTo(Stream output, Action<long> progress)
        {
            long written = 0;
            byte[] buffer = new byte[BufferSize];
            foreach (var part in parts)
            {
                using (Stream input = OpenPart(part))
                {
                    int count;
                    while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, count);
                        written += count;
                        // progress receives the running total across all parts. A 150 000-byte
                        // file is read as 65 536, 65 536 and 18 928 bytes, and the last call
                        // equals Length. An empty part triggers no call, and an exception thrown
                        // by progress stops the write.
                        progress(written);
                    }
                }
            }
        }

        static long PartLength(object part)
        {
            var file = part as UpLoadFileInfo;
            if (file == null)
            {
                return ((byte[])part).Length;
            }
            return file.Data.Length;
        }

        static Stream OpenPart(object part)
        {
            var file = part as UpLoadFileInfo;
            if (file == null)
            {
                return new MemoryStream((byte[])part);
            }
            return new MemoryStream(file.Data);
        }
    }
}
