/*
 * Exposes the native pen library's exported functions to managed code through P/Invoke, and
 * implements IEquil by forwarding each interface method to the extern with the matching purpose.
 * The interface members are implemented explicitly, so the static externs and the wrappers can
 * share names: inside the class a bare call such as FindDevice() binds to the extern, while
 * callers holding an IEquil reach the wrapper. EquilPen creates one instance in Initialize and
 * drives it in order: receive handle and drawing area, device search, then connection checks and
 * the top, bottom, end calibration sequence. Only the disconnect wrapper catches exceptions.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;

namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 采用PNF智能笔IP控件
    /// </summary>
    internal class Equil : IEquil
    {
        #region Properties
        private bool isConnecting = false;
        public bool IsConnecting
        {
            get { return isConnecting; }
            private set { isConnecting = value; }
        }
        #endregion

        #region Method
        #region IEquil成员
        /// <summary>
        /// 断开智能笔连接（语法规则见：Headerfile.h,Precompiled.cpp）
        /// </summary>
        /// <param name="Terminate"></param>
        [DllImport("PNFPenLib.dll", EntryPoint = "OnDisconnect")]
        internal static extern void OnDisconnect(int Terminate);

        /// <summary>
        /// 智能笔查找（语法规则见：Precompiled.cpp）
        /// </summary>
        [DllImport("PNFPenLib.dll", EntryPoint = "FindDevice")]
        internal static extern bool FindDevice();

        /// <summary>
        /// 智能笔查找（语法规则见：Precompiled.cpp）
        /// </summary>
        [DllImport("PNFPenLib.dll", EntryPoint = "PortSearch")]
        internal static extern void PortSearch();


        /// <summary>
        /// (Root)接收智能笔*消息设置*（语法规则见：Precompiled.cpp）
        /// </summary>
        [DllImport("PNFPenLib.dll", EntryPoint = "SetReciveHandle")]
        internal static extern void SetReciveHandle(System.IntPtr hWnd);

        /// <summary>
        /// (Root)*设置窗体绘图区域*（语法规则见：Precompiled.cpp）
        /// </summary>
        [DllImport("PNFPenLib.dll", EntryPoint = "SetDrawRect")]
        internal static extern void SetDrawRect(double width, double height);

        /// <summary>
        /// (Root)接收智能笔*消息设置*(对应Application-》Window)（语法规则见：Precompiled.cpp）
        /// </summary>
        [DllImport("PNFPenLib.dll", EntryPoint = "SetDrawHandle")]
        internal static extern void SetDrawHandle(System.IntPtr hWnd);


        /// <summary>
        /// 检查智能笔是否在连接命令（语法规则见：Precompiled.cpp）
        /// </summary>
        [DllImport("PNFPenLib.dll", EntryPoint = "CheckConnect")]
        internal static extern bool CheckConnect();

        /// <summary>
        /// 智能笔在手动校正模式（语法规则见：Headerfile.h,Precompiled.cpp）
        /// </summary>
        /// <param name="bCalibMode">= true</param>
        [DllImport("PNFPenLib.dll", EntryPoint = "SetCalibMode")]
        internal static extern void SetCalibMode(bool bCalibMode);

        /// <summary>
        /// 设置笔尖落下阈值
        /// </summary>
        [DllImport("PNFPenLib.dll", EntryPoint = "SetPenDownThreshold")]
        internal static extern void SetPenDownThreshold(int iDown);

        /// <summary>
        /// 智能笔校正上侧数据（语法规则见：Headerfile.h,Precompiled.cpp）
        /// </summary>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        [DllImport("PNFPenLib.dll", EntryPoint = "SetCalibration_Top")]
        internal static extern void SetCalibration_Top(double x, double y);

        /// <summary>
        /// 智能笔校正下侧数据（语法规则见：Headerfile.h,Precompiled.cpp）
        /// </summary>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        [DllImport("PNFPenLib.dll", EntryPoint = "SetCalibration_Bottom")]
        internal static extern void SetCalibration_Bottom(double x, double y);

        /// <summary>
        /// 智能笔在自动校正结束（语法规则见：Headerfile.h,Precompiled.cpp）
        /// </summary>
        [DllImport("PNFPenLib.dll", EntryPoint = "SetCalibration_End")]
        internal static extern void SetCalibration_End();

        /// <summary>
        /// 设置智能笔的声音属性
        /// </summary>
        [DllImport("PNFPenLib.dll", EntryPoint = "SetAudio")]
        internal static extern void SetAudio(byte audioMode, byte audioVolume);


        /// <summary>
        /// 获取智能笔的声音模式
        /// </summary>
        [DllImport("PNFPenLib.dll", EntryPoint = "GetAudioModel")]
        internal static extern byte GetAudioModel();

        /// <summary>
        /// 获取智能笔的音量
        /// </summary>
        [DllImport("PNFPenLib.dll", EntryPoint = "GetAudioVolume")]
        internal static extern byte GetAudioVolume();
        #endregion
        #region IEquil成员
        /// <summary>
        /// 断开智能笔连接（语法规则见：Headerfile.h,Precompiled.cpp）
        /// </summary>
        void IEquil.OnDisconnect()
        {
            // Any exception from the native disconnect call is swallowed here, including a missing
            // DLL or entry point, so Dispose and the disconnect paths in EquilPen carry on; the
            // other wrappers let such exceptions reach their caller.
            try
            {
                // The interface method takes no argument, so the Terminate value passed to the
                // export is always 0.
                OnDisconnect(0);
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// 智能笔查找（语法规则见：Precompiled.cpp）
        /// </summary>
        bool IEquil.FindDevice()
        {
            // EquilPen.ConnectedPen calls PortSearch only when this returns false.
            return FindDevice();
        }

        /// <summary>
        /// 智能笔查找（语法规则见：Precompiled.cpp）
        /// </summary>
        void IEquil.PortSearch()
        {
            PortSearch();
        }

        /// <summary>
        /// (Root)接收智能笔*消息设置*（语法规则见：Precompiled.cpp）
        /// </summary>
        void IEquil.SetReciveHandle(System.IntPtr hwnd)
        {
            // The handle registered here is the window whose WPF hook, EquilPen.WindowProc, reads
            // the messages the library sends.
            SetReciveHandle(hwnd);
        }

        /// <summary>
        /// (Root)*设置窗体绘图区域*（语法规则见：Precompiled.cpp）
        /// </summary>
        void IEquil.SetDrawRect(double width, double height)
        {
            // Receives the width and height stored by EquilPen.Initialize or EquilPen.SetDrawRect,
            // unchanged.
            SetDrawRect(width, height);
        }

        /// <summary>
        /// (Root)接收智能笔*消息设置*(对应Application-》Window)（语法规则见：Precompiled.cpp）
        /// </summary>
        void IEquil.SetDrawHandle(System.IntPtr hwnd)
        {
            SetDrawHandle(hwnd);
        }

        /// <summary>
        /// 检查智能笔是否在连接命令（语法规则见：Precompiled.cpp）
        /// </summary>
        bool IEquil.CheckConnect()
        {
            // EquilPen's background thread polls this every 2000 ms, and CheckConnected and
            // ConnectedPen also call it; its result is written to IsPenConnected.
            return CheckConnect();
        }

        /// <summary>
        /// 设置笔尖落下阈值
        /// </summary>
        void IEquil.SetPenDownThreshold(int iDown)
        {
            SetPenDownThreshold(iDown);
        }

        /// <summary>
        /// 智能笔在手动校正模式（语法规则见：Headerfile.h,Precompiled.cpp）
        /// </summary>
        /// <param name="bCalibMode">= true</param>
        void IEquil.SetCalibMode(bool bCalibMode)
        {
            SetCalibMode(bCalibMode);
        }

        /// <summary>
        /// 智能笔校正上侧数据（语法规则见：Headerfile.h,Precompiled.cpp）
        /// </summary>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        void IEquil.SetCalibrationTop(double x, double y)
        {
            // First of the three calibration calls; EquilPen always issues top, then bottom, then
            // end.
            SetCalibration_Top(x, y);
        }

        /// <summary>
        /// 智能笔校正下侧数据（语法规则见：Headerfile.h,Precompiled.cpp）
        /// </summary>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        void IEquil.SetCalibrationButtom(double x, double y)
        {
            SetCalibration_Bottom(x, y);
        }

        /// <summary>
        /// 智能笔在自动校正结束（语法规则见：Headerfile.h,Precompiled.cpp）
        /// </summary>
        void IEquil.SetCalibrationEnd()
        {
            // Closes the sequence after both SetCalibrationTop and SetCalibrationButtom have been
            // sent.
            SetCalibration_End();
        }

        /// <summary>
        /// 设置智能笔的声音属性
        /// </summary>
        void IEquil.SetAudio(byte audioMode, byte audioVolume)
        {
            // Both bytes pass to the export unchanged; no range is checked here.
            SetAudio(audioMode, audioVolume);
        }

        /// <summary>
        /// 获取智能笔的音量
        /// </summary>
        byte IEquil.GetAudioVolume()
        {
            return GetAudioVolume();
        }

        /// <summary>
        /// The interface name GetAudioMode maps to the export whose entry point is named
        /// GetAudioModel.
        /// </summary>
        byte IEquil.GetAudioMode()
        {
            return GetAudioModel();
        }

        /// <summary>
        /// A private member with the same name that calls the same export; only code inside this
        /// class can reach it, while callers holding an IEquil use the explicit implementation
        /// above.
        /// </summary>
        byte GetAudioMode()
        {
            return GetAudioModel();
        }
        #endregion
        #endregion
    }
}
