using System;

namespace FenroVia.SyvaNo.Helpers
{
    /// <summary>
    /// 上传进度变化的事件参数
    /// </summary>
    public class UploadChangeEventArgs : EventArgs
    {
        /// <summary>
        /// 上传进度
        /// </summary>
        /// <param name="progressValue">已上传的百分比</param>
        public UploadChangeEventArgs(double progressValue)
        {
            ProgressValue = progressValue;
        }

        /// <summary>
        /// 已上传的百分比（0-100）
        /// </summary>
        public double ProgressValue { get; private set; }
    }
}
