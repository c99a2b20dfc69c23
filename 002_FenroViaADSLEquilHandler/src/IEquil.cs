using System;

namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 智能笔驱动（PNFPenLib.dll）接口，由<seealso cref="Equil"/>显式实现，<seealso cref="EquilPen"/>通过它调用驱动。
    /// </summary>
    internal interface IEquil
    {
        /// <summary>
        /// 断开智能笔连接
        /// </summary>
        void OnDisconnect();

        /// <summary>
        /// 智能笔查找
        /// </summary>
        bool FindDevice();

        /// <summary>
        /// 端口查找（查找设备失败时使用）
        /// </summary>
        void PortSearch();

        /// <summary>
        /// 设置接收智能笔消息的窗口句柄
        /// </summary>
        void SetReciveHandle(IntPtr hwnd);

        /// <summary>
        /// 设置绘图区域
        /// </summary>
        void SetDrawRect(double width, double height);

        /// <summary>
        /// 设置绘图窗口句柄
        /// </summary>
        void SetDrawHandle(IntPtr hwnd);

        /// <summary>
        /// 检查智能笔是否连接
        /// </summary>
        bool CheckConnect();

        /// <summary>
        /// 设置笔尖落下阈值
        /// </summary>
        void SetPenDownThreshold(int iDown);

        /// <summary>
        /// 设置手动校正模式
        /// </summary>
        void SetCalibMode(bool bCalibMode);

        /// <summary>
        /// 校正上侧（起点）数据
        /// </summary>
        void SetCalibrationTop(double x, double y);

        /// <summary>
        /// 校正下侧（终点）数据
        /// </summary>
        void SetCalibrationButtom(double x, double y);

        /// <summary>
        /// 校正结束
        /// </summary>
        void SetCalibrationEnd();

        /// <summary>
        /// 设置智能笔的声音属性
        /// </summary>
        void SetAudio(byte audioMode, byte audioVolume);

        /// <summary>
        /// 获取智能笔的音量
        /// </summary>
        byte GetAudioVolume();

        /// <summary>
        /// 获取智能笔的声音模式
        /// </summary>
        byte GetAudioMode();
    }
}
