using System;

namespace FenroVia.SyvaNo.IViewModels
{
    /// <summary>
    /// Data and DataArr are independent and both stay null unless the raiser fills them.
    /// </summary>
    public class StringEventArgs : EventArgs
    {
        /// <summary>
        /// 字符信息
        /// </summary>
        public string Data;
        /// <summary>
        /// 字符数组
        /// </summary>
        public string[] DataArr;
    }
}
