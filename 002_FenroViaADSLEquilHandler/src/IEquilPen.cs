using System;
using System.Windows;

namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 智能笔连接、数据接收与校准（由<seealso cref="EquilPen"/>实现）
    /// </summary>
    public interface IEquilPen
    {
        /// <summary>
        /// 接收到智能笔数据
        /// </summary>
        event EventHandler<EquilReceivedEventArgs> Received;

        /// <summary>
        /// 智能笔创建新页
        /// </summary>
        event EventHandler<NewPageEventArgs> NewPaged;

        /// <summary>
        /// 设备消息
        /// </summary>
        event EventHandler<MessageEventArgs> Messaged;

        /// <summary>
        /// 智能笔连接状态改变
        /// </summary>
        event EventConnectStatusChanged ConnectStatusChanged;

        /// <summary>
        /// 确定智能笔是否连接
        /// </summary>
        bool IsPenConnected { get; set; }

        /// <summary>
        /// 初始化智能笔，设置窗口句柄与绘图区域
        /// </summary>
        void Initialize(IntPtr hwnd, double width, double height, uint timeout = 10000);

        /// <summary>
        /// 连接智能笔
        /// </summary>
        void Connected();

        /// <summary>
        /// 检查智能笔连接
        /// </summary>
        bool CheckConnected();

        /// <summary>
        /// 设置校准模式
        /// </summary>
        void SetCalibrationMode(bool flag);

        /// <summary>
        /// 打开手动校准窗口
        /// </summary>
        void SetCalibration(Window owner);

        /// <summary>
        /// 自动校准
        /// </summary>
        void SetSetCalibrationAuto();

        /// <summary>
        /// 断开智能笔连接
        /// </summary>
        void DisConnected();

        /// <summary>
        /// 设置绘图区域
        /// </summary>
        void SetDrawRect(double width, double height);
    }
}
