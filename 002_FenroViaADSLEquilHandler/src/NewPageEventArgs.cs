using System;

namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 提供与“新页事件”相关的值。
    /// </summary>
    public sealed class NewPageEventArgs : EventArgs
    {
        /// <summary>
        /// 初始化类<seealso cref="NewPageEventArgs"/>
        /// </summary>
        public NewPageEventArgs()
            : base()
        {
        }
    }
}
