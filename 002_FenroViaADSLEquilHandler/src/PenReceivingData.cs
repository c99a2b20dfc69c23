using System.Runtime.InteropServices;

namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 智能笔数据（驱动随笔数据消息在 wParam 中传来的结构，按顺序布局）
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PenReceivingData
    {
        /// <summary>
        /// 笔尖状态（PenStatus 枚举的值）
        /// </summary>
        public int PenStatus;
        /// <summary>
        /// 传感器原始 X 坐标
        /// </summary>
        public int X;
        /// <summary>
        /// 传感器原始 Y 坐标
        /// </summary>
        public int Y;
        /// <summary>
        /// 压力值
        /// </summary>
        public int P;
        /// <summary>
        /// 按绘图区域与校准换算后的 X 坐标
        /// </summary>
        public float TX;
        /// <summary>
        /// 按绘图区域与校准换算后的 Y 坐标
        /// </summary>
        public float TY;
        /// <summary>
        /// 智能笔型号代码
        /// </summary>
        public int ModelCode;
        /// <summary>
        /// 笔套按钮状态（<seealso cref="MakerState"/>的值）
        /// </summary>
        public int PenTiming;
    }
}
