/*
 * Sends DicPostData and LstFileInfo as one multipart POST on a thread-pool thread. Start queues
 * Upload and returns at once. Upload streams a MultipartForm through HttpWebRequest, raises
 * ReportProgress after each written chunk, and raises Complete once with the outcome. Cancel can
 * run on another thread: it sets the volatile flag and aborts the request held in the shared
 * field. Upload checks that flag before sending, between chunks and after the response.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using FenroVia.SyvaNo.Models;

namespace FenroVia.SyvaNo.Helpers
{
    /// <summary>
    /// 后台线程上的 multipart/form-data 上传，可取消；汇报进度，结束时触发 Complete
    /// </summary>
    public class HttpUploader
    {
        volatile bool isCancelled;
        HttpWebRequest request;

        /// <summary>
        /// 上传地址
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 表单字段
        /// </summary>
        public Dictionary<string, string> DicPostData { get; } = new Dictionary<string, string>();

        /// <summary>
        /// 上传的文件
        /// </summary>
        public List<UpLoadFileInfo> LstFileInfo { get; } = new List<UpLoadFileInfo>();

        /// <summary>
        /// 汇报上传的百分比（0-100）
        /// </summary>
        public event EventReportProgress ReportProgress;

        /// <summary>
        /// 上传结束时触发：服务器接受时成功；失败或取消时为 false
        /// </summary>
        public event EventComplete Complete;

        /// <summary>
        /// 在后台线程开始上传，立即返回
        /// </summary>
        public void Start()
        {
            ThreadPool.QueueUserWorkItem(s => Upload());
        }

        /// <summary>
        /// 取消上传
        /// </summary>
        public void Cancel()
        {
            isCancelled = true;
            // The field is read once into a local, so the null check and Abort act on the same
            // request even if Upload assigns the field meanwhile.
            HttpWebRequest current = request;
            if (current != null)
            {
                current.Abort();
            }
        }

        void Upload()
        {
            bool isSuccess = false;
            try
            {
                MultipartForm form = new MultipartForm(DicPostData, LstFileInfo);
                request = (HttpWebRequest)WebRequest.Create(Url);
                request.Method = "POST";
                request.ContentType = form.ContentType;
                request.ContentLength = form.Length;
                // With buffering off, the body goes straight to the connection, so ContentLength
                // must be set first; MultipartForm has already summed every part.
                request.AllowWriteStreamBuffering = false;
                // A Cancel that came before the request existed could not abort it, so it is
                // aborted here; the next request call then throws and the catch reports false.
                if (isCancelled)
                {
                    request.Abort();
                }
                using (Stream requestStream = request.GetRequestStream())
                {
                    form.WriteTo(requestStream, written =>
                    {
                        if (isCancelled)
                        {
                            throw new OperationCanceledException();
                        }
                        if (ReportProgress != null)
                        {
                            // written is cumulative: with a 200 000-byte body, the first 64 KB
                            // chunk reports 65 536 * 100 / 200 000 = 32.768.
                            ReportProgress(this, written * 100.0 / form.Length);
                        }
                    });
                }
                // GetResponse throws on an error status, so reaching the end means the upload was taken.
                using (request.GetResponse())
                {
                    // A cancel that arrives after the whole body was sent still makes the result
                    // false.
                    isSuccess = !isCancelled;
                }
            }
            catch (Exception)
            {
                isSuccess = false;
            }
            if (Complete != null)
            {
                Complete(this, isSuccess);
            }
        }
    }
}
