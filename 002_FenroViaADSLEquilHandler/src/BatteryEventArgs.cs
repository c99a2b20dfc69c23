using System;

namespace FenroVia.ADSL.EquilHandler
{
    #region Batteryerrrrrrrrrrrrrrrrrrrr
    /// <summary>
    /// 提供与“智能笔电量事件”
    /// </summary>
    public class BatteryEventArgs : EventArgs
    {
        /// <summary>
        /// 初始化类<seealso cref="BatteryEventArgs"/>
        /// </summary>
        public BatteryEventArgs()
            : base()
        {
        }
    }
    #endregion
}
