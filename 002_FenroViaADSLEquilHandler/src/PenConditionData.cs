using System.Runtime.InteropServices;

namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 智能笔与接收器状态（驱动随连接消息在 wParam 中传来的结构，按顺序布局）
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PenConditionData
    {
        /// <summary>
        /// 连接方式：1 为 USB，其他为蓝牙
        /// </summary>
        public int USBConnection;
        /// <summary>
        /// 智能笔电量
        /// </summary>
        public int BatteryPen;
        /// <summary>
        /// 接收器电量
        /// </summary>
        public int BatteryStation;
        /// <summary>
        /// 智能笔型号代码
        /// </summary>
        public int ModelCode;
        /// <summary>
        /// 智能笔是否在线
        /// </summary>
        public int PenAlive;
        /// <summary>
        /// 接收器位置：1 上，2 左，3 右，4 下
        /// </summary>
        public int StationPosition;
    }
}
