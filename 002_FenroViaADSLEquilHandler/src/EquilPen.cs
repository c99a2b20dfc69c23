/*
 * Drives a single smart pen through the native library: it connects, turns window messages from
 * that library into .NET events, and runs fixed or manual calibration. The one instance comes from
 * Introduction, whose constructor starts a background thread that polls the connection state every
 * two seconds. Initialize must come first: it creates the IEquil wrapper, stores the window handle
 * and drawing size, and hooks WindowProc into that WPF window. Connected then registers the
 * handle, searches for the device and waits for a connection message or the timeout. WindowProc
 * passes every message to GetData, or to the manual calibration handler while
 * SetCalibration(Window) is active.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 智能笔连接、数据接收与校准处理
    /// </summary>
    public sealed class EquilPen : IEquilPen, IDisposable
    {
        #region Global variables 全局变量

        /// <summary>
        ///  窗口的句柄
        /// </summary>
        private IntPtr hWnd = IntPtr.Zero;
        /// <summary>
        /// 窗体的宽，高
        /// </summary>
        private double width, height;
        /// <summary>
        /// 智能笔是否连接
        /// </summary>
        private bool isPenConnecting = false;
        /// <summary>
        /// 智能笔是否退出
        /// </summary>
        private bool isPenConnectExit = false;
        /// <summary>
        /// 智能笔是否运行
        /// </summary>
        private bool isPenRunning = false;

        /// <summary>
        /// 校准状态
        /// </summary>
        private PenCalibrationStatus penCalibrationStatus = PenCalibrationStatus.CalTop;
        /// <summary>
        ///  超时毫秒
        /// </summary>
        private int timeout;

        /// <summary>
        /// 智能笔型号代码
        /// </summary>
        private int EquilModelCode = 2;


        #region 校准
        /// <summary>
        /// 上一个坐标点
        /// </summary>
        private Point oldPoint = default(Point);
        /// <summary>
        /// 校准接口
        /// </summary>
        private ICalibration calibration;
        /// <summary>
        /// 校准点击次数
        /// </summary>
        private sbyte clickIndex = -1;
        /// <summary>
        /// 校准值
        /// </summary>
        private CalibrationModel caliration = new CalibrationModel();

        ///<summary>
        ///是否处于校准模式
        ///</summary>
        private bool isSetCalibration = false;

        /// <summary>
        /// 起始点和终点
        /// </summary>
        private Point startPoint = default(Point), endPoint = default(Point);
        #endregion

        #region Messages 消息常量
        /// <summary>
        /// Message numbers the native library sends to the window registered with SetReciveHandle;
        /// GetData and the manual calibration handler compare the incoming msg with these
        /// constants.
        /// </summary>
        private const int PNF_PEN_PREPARESEND = 1025;
        private const int PNF_PEN_GESTURE = 1026;
        private const int PNF_PEN_CONNECTION = 1027;
        private const int PNF_PEN_BTDISCONNECTION = 1035;
        private const int PNF_PEN_NEWPAGE = 1037;
        private const int PNF_PEN_SENSOR = 1039;
        private const int PNF_PEN_USBDISCONNECTION = 1040;
        private const int PNF_PEN_LONGPRESSBUTTON = 1041;
        private const int PNF_PEN_MCU_VERSION = 1042;

        /// <summary>
        /// Values carried in lParam of a PNF_PEN_CONNECTION message: GetData disposes on the first,
        /// only logs the second, and on the third ends the wait in ConnectedPen.
        /// </summary>
        private const int PNF_PEN_ALIVE_DISCONNECTION = 1;
        private const int PNF_PEN_ALIVE_CONNECTING = 2;
        private const int PNF_PEN_ALIVE_CONNECTED = 3;
        #endregion
        #endregion

        #region  Gets 获取
        /// <summary>
        /// A4校准区域
        /// </summary>
        public static System.Drawing.Rectangle Cali_A4 = new System.Drawing.Rectangle(1768, 563, 3624, 4597);

        #region 单件模式
        /// <summary>
        /// 智能笔的唯一实例
        /// </summary>
        private static EquilPen _introduction = null;
        /// <summary>
        /// 智能笔的唯一实例
        /// </summary>
        public static EquilPen Introduction
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test inside the lock stops two threads that both saw null from
                // each building an instance.
                if (_introduction == null)
                {
                    lock (lockForThis)
                    {
                        if (_introduction == null)
                        {
                            _introduction = new EquilPen();
                        }
                    }
                }
                return _introduction;
            }
        }
        /// <summary>
        /// 锁对象
        /// </summary>
        private static object lockForThis = new object();

        /// <summary>
        /// 初始化类<seealso cref="EquilPen"/>，启动连接检查线程
        /// </summary>
        private EquilPen()
        {
            // The polling thread starts together with the instance, before Initialize, so until
            // equil is set each pass writes false to IsPenConnected. As a background thread it
            // does not keep the process alive, and Dispose does not stop it.
            threadCheckConn = new Thread(CheckConn);
            threadCheckConn.IsBackground = true;
            threadCheckConn.Start();
        }
        #endregion
        #endregion

        #region Delegate and Events 代表和事件
        #region Received 接收
        /// <summary>
        /// 接收笔数据事件的处理程序
        /// </summary>
        private EventHandler<EquilReceivedEventArgs> _received;
        /// <summary>
        /// 接收到智能笔数据
        /// </summary>
        public event EventHandler<EquilReceivedEventArgs> Received
        {
            add
            {
                // Lock-free subscribe: take a snapshot of the delegate, combine it with the new
                // handler, and store the result only if the field still holds the snapshot. If
                // another thread changed the field in the meantime, CompareExchange returns that
                // newer value, the loop sees it differs from the snapshot and retries, so no
                // concurrent add or remove is lost.
                EventHandler<EquilReceivedEventArgs> Handler = this._received, BackupHandler;
                do
                {
                    BackupHandler = Handler;
                    EventHandler<EquilReceivedEventArgs> NewHandler = (EventHandler<EquilReceivedEventArgs>)Delegate.Combine(BackupHandler, value);
                    Handler = Interlocked.CompareExchange<EventHandler<EquilReceivedEventArgs>>(ref this._received, NewHandler, BackupHandler);
                } while ((object)Handler != (object)BackupHandler);
            }
            remove
            {
                // Same compare-and-swap loop with Delegate.Remove; removing a handler that was
                // never added leaves the delegate unchanged, and the loop ends after one pass.
                EventHandler<EquilReceivedEventArgs> Handler = this._received, BackupHandler;
                do
                {
                    BackupHandler = Handler;
                    EventHandler<EquilReceivedEventArgs> NewHandler = (EventHandler<EquilReceivedEventArgs>)Delegate.Remove(BackupHandler, value);
                    Handler = Interlocked.CompareExchange<EventHandler<EquilReceivedEventArgs>>(ref this._received, NewHandler, BackupHandler);
                } while ((object)Handler != (object)BackupHandler);
            }
        }
        #endregion
        #region NewPaged 新的分页
        /// <summary>
        /// 新页事件的处理程序
        /// </summary>
        private EventHandler<NewPageEventArgs> _newPaged;
        /// <summary>
        /// 智能笔创建新页
        /// </summary>
        public event EventHandler<NewPageEventArgs> NewPaged
        {
            // NewPaged, Messaged and ConnectStatusChanged use the same compare-and-swap accessors
            // as Received.
            add
            {
                EventHandler<NewPageEventArgs> Handler = this._newPaged, BackupHandler;
                do
                {
                    BackupHandler = Handler;
                    EventHandler<NewPageEventArgs> NewHandler = (EventHandler<NewPageEventArgs>)Delegate.Combine(BackupHandler, value);
                    Handler = Interlocked.CompareExchange<EventHandler<NewPageEventArgs>>(ref this._newPaged, NewHandler, BackupHandler);
                } while ((object)Handler != (object)BackupHandler);
            }
            remove
            {
                EventHandler<NewPageEventArgs> Handler = this._newPaged, BackupHandler;
                do
                {
                    BackupHandler = Handler;
                    EventHandler<NewPageEventArgs> NewHandler = (EventHandler<NewPageEventArgs>)Delegate.Remove(BackupHandler, value);
                    Handler = Interlocked.CompareExchange<EventHandler<NewPageEventArgs>>(ref this._newPaged, NewHandler, BackupHandler);
                } while ((object)Handler != (object)BackupHandler);
            }
        }
        #endregion
        #region Messaged 消息
        /// <summary>
        /// 消息事件的处理程序
        /// </summary>
        private EventHandler<MessageEventArgs> _messaged;
        /// <summary>
        /// 设备消息
        /// </summary>
        public event EventHandler<MessageEventArgs> Messaged
        {
            add
            {
                EventHandler<MessageEventArgs> Handler = this._messaged, BackupHandler;
                do
                {
                    BackupHandler = Handler;
                    EventHandler<MessageEventArgs> NewHandler = (EventHandler<MessageEventArgs>)Delegate.Combine(BackupHandler, value);
                    Handler = Interlocked.CompareExchange<EventHandler<MessageEventArgs>>(ref this._messaged, NewHandler, BackupHandler);
                } while ((object)Handler != (object)BackupHandler);
            }
            remove
            {
                EventHandler<MessageEventArgs> Handler = this._messaged, BackupHandler;
                do
                {
                    BackupHandler = Handler;
                    EventHandler<MessageEventArgs> NewHandler = (EventHandler<MessageEventArgs>)Delegate.Remove(BackupHandler, value);
                    Handler = Interlocked.CompareExchange<EventHandler<MessageEventArgs>>(ref this._messaged, NewHandler, BackupHandler);
                } while ((object)Handler != (object)BackupHandler);
            }
        }
        #endregion

        #region Connect 连接
        /// <summary>
        /// 连接状态改变事件的处理程序
        /// </summary>
        private EventConnectStatusChanged _connectStatusChanged;
        /// <summary>
        /// 智能笔连接状态改变
        /// </summary>
        public event EventConnectStatusChanged ConnectStatusChanged
        {
            add
            {
                EventConnectStatusChanged Handler = this._connectStatusChanged, BackupHandler;
                do
                {
                    BackupHandler = Handler;
                    EventConnectStatusChanged NewHandler = (EventConnectStatusChanged)Delegate.Combine(BackupHandler, value);
                    Handler = Interlocked.CompareExchange<EventConnectStatusChanged>(ref this._connectStatusChanged, NewHandler, BackupHandler);
                } while ((object)Handler != (object)BackupHandler);
            }
            remove
            {
                EventConnectStatusChanged Handler = this._connectStatusChanged, BackupHandler;
                do
                {
                    BackupHandler = Handler;
                    EventConnectStatusChanged NewHandler = (EventConnectStatusChanged)Delegate.Remove(BackupHandler, value);
                    Handler = Interlocked.CompareExchange<EventConnectStatusChanged>(ref this._connectStatusChanged, NewHandler, BackupHandler);
                } while ((object)Handler != (object)BackupHandler);
            }
        }
        /// <summary>
        /// 笔是否连接
        /// </summary>
        private bool _isPenConnected = false;
        /// <summary>
        /// 确定智能笔是否连接
        /// </summary>
        public bool IsPenConnected
        {
            get
            {
                return _isPenConnected;
            }
            set
            {
                // The event fires only on a real change and before the field is written, so a
                // handler that reads IsPenConnected during the callback still sees the old value;
                // going from false to true, handlers receive true while the property still reads
                // false.
                if (_isPenConnected != value)
                {
                    // Handlers run on the thread that called the setter; for the polling loop that
                    // is the background thread, not the window's thread.
                    if (this._connectStatusChanged != null)
                    {
                        this._connectStatusChanged(this, value);
                    }
                    _isPenConnected = value;
                }
            }
        }

        /// <summary>
        /// Check Connection
        /// </summary>
        private Thread threadCheckConn = null;

        /// <summary>
        /// Check Connection
        /// </summary>
        /// <param name="o">对象=NULL</param>
        private void CheckConn(object o)
        {
            // Endless poll: each pass reads the native connection state through the setter, so
            // subscribers learn of changes within about two seconds. An exception in any pass,
            // from the native call or from a ConnectStatusChanged handler, is swallowed, and the
            // loop continues after the sleep.
            while (true)
            {
                try
                {
                    if (equil != null)
                    {
                        IsPenConnected = equil.CheckConnect();
                    }
                    else
                    {
                        IsPenConnected = false;
                    }
                }
                catch { }
                Thread.Sleep(2000);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// 初始化智能笔，设置窗口句柄与绘图区域
        /// </summary>
        /// <param name="hwnd">窗口的主句柄</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <param name="timeout">超时时间</param>
        public void Initialize(IntPtr hwnd, double width, double height, uint timeout = 10000)
        {
            // The wrapper is created before the arguments are checked, so even a rejected call
            // leaves equil non-null, and the other public methods can then call into the library.
            equil = new Equil();
            #region Parameter checking  参数验证
            // Bad arguments are not thrown; they are reported only through Messaged, and with no
            // subscriber nothing is reported. A zero handle leaves hWnd as it was.
            if (hwnd == IntPtr.Zero)
            {
                if (this._messaged != null)
                {
                    this._messaged(this, new MessageEventArgs { Message = "The handle can not be zero" });
                }
            }
            else
            {
                // The handle is stored before the size is checked, so a non-zero handle with a bad
                // width or height is kept, while width, height, timeout and the hook are not
                // updated.
                this.hWnd = hwnd;
                if (width <= 0)
                {
                    if (this._messaged != null)
                    {
                        this._messaged(this, new MessageEventArgs { Message = "The canvas's width can not less than zero" });
                    }
                }
                else if (height <= 0)
                {
                    if (this._messaged != null)
                    {
                        this._messaged(this, new MessageEventArgs { Message = "The canvas's height can not less than zero" });
                    }
                }
                else
                {
                    #region Fields assignment with Parameters 与参数字段赋值
                    this.width = width;
                    this.height = height;
                    // In an unchecked context a timeout above int.MaxValue becomes negative, and
                    // the wait in ConnectedPen then ends after its first 100 ms step.
                    this.timeout = (int)timeout;
                    #endregion

                    #region Window Proc 窗口过程
                    // FromHwnd returns null for a handle that is not a WPF window of this process;
                    // in that case no hook is added and no pen message reaches GetData.
                    HwndSource source = HwndSource.FromHwnd(hwnd);
                    if (source != null)
                    {
                        // Removing the hook first means that a second Initialize with the same
                        // window keeps a single WindowProc hook, instead of handling every message
                        // twice.
                        source.RemoveHook(WindowProc);
                        source.AddHook(WindowProc);
                    }
                    #endregion
                }
            }
            #endregion
        }

        /// <summary>
        /// 智能笔接口
        /// </summary>
        private IEquil equil;

        /// <summary>
        ///  连接智能笔
        /// </summary>
        public void Connected()
        {
            // Does nothing before Initialize or when no handle was stored; otherwise ConnectedPen
            // blocks the caller for up to the timeout while it waits.
            if (equil == null) return;
            if (this.hWnd != IntPtr.Zero)
                ConnectedPen(this.hWnd);
        }

        #region 连接线程
        bool isConnctionThread = false;
        #endregion
        #region IDisposable
        #region Dispose 释放
        /// <summary>
        /// 断开并释放智能笔连接
        /// </summary>
        public void Dispose()
        {
            // Acts only after Initialize. It leaves equil and the window hook in place, so
            // Connected can be called again later. Setting IsPenConnected to false raises
            // ConnectStatusChanged if the pen was marked connected. GetData also calls this when
            // the pen reports the alive-disconnection state.
            if (equil != null)
            {
                equil.OnDisconnect();
                this.IsPenConnected = false;
                this.isPenRunning = false;
                if (this._messaged != null)
                {
                    this._messaged(this, new MessageEventArgs { Message = "The device is disposed!" });
                }
            }
        }
        #endregion
        #endregion

        #region CheckConnected 检查连接
        /// <summary>
        /// 检查智能笔连接
        /// </summary>
        public bool CheckConnected()
        {
            // Goes through the setter, so a change found here raises ConnectStatusChanged on the
            // caller's thread; before Initialize it reports false.
            IsPenConnected = (equil != null ? equil.CheckConnect() : false);
            return IsPenConnected;
        }
        #endregion

        private Thread Connectionthread = null;
        #region SetCalibrationMode 设置校准模式
        /// <summary>
        /// 设置校准模式
        /// </summary>
        /// <param name="flag">bCalibMode</param>
        public void SetCalibrationMode(bool flag)
        {
            if (equil != null)
            {
                // Ignored before Initialize.
                equil.SetCalibMode(flag);
            }
        }
        #endregion
        #region SetCalibration 设置校准
        /// <summary>
        /// 打开手动校准窗口
        /// </summary>
        /// <param name="owner">(根对象) window main</param>
        public void SetCalibration(Window owner)
        {
            // From here on WindowProc sends pen messages to the manual calibration handler instead
            // of GetData, so no Received events are raised until a calibration is saved.
            isSetCalibration = true;
            // The new window asks for the top point first, so the clicks start over too, also
            // after an earlier calibration that ended with the bottom point.
            clickIndex = -1;
            penCalibrationStatus = PenCalibrationStatus.CalTop;
            CalirationWindow MessageBox = new CalirationWindow();
            // The window is kept as the ICalibration that the message handler prompts for the next
            // point and asks to Save; Show opens it modeless and returns at once.
            calibration = MessageBox;
            if (owner != null) MessageBox.Owner = owner;
            MessageBox.Show();
        }

        /// <summary>
        /// 窗口消息处理
        /// </summary>
        internal IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handle)
        {
            // Messages are handled only after Initialize has created the wrapper. The hook always
            // returns IntPtr.Zero and never sets handled, so WPF still passes every message on to
            // the window.
            if (equil != null)
            {
                if (isSetCalibration)
                {
                    SetCalibration(hwnd, msg, wParam, lParam, ref handle);
                }
                else
                {
                    GetData(hwnd, msg, wParam, lParam, ref handle);
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// 处理智能笔消息
        /// </summary>
        private void GetData(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handle)
        {
            #region 消息2 
            // Each case matches one of the message constants; any other message number passes
            // through the switch untouched.
            switch (msg)
            {
                case PNF_PEN_SENSOR:
                    {
                        #region 传感器接口
                        SendMessage("Sensor position changed");
                        System.Diagnostics.Debug.WriteLine("pen:接收器状态改变");
                        #endregion
                    }
                    break;
                case PNF_PEN_BTDISCONNECTION:
                    {
                        #region 藍牙(断开)连接
                        // The native side is told to disconnect and ConnectStatusChanged(false) is
                        // raised directly, without writing _isPenConnected; the next poll then
                        // updates the field and, if it was true, raises the event a second time.
                        equil.OnDisconnect();
                        if (_connectStatusChanged != null)
                        {
                            _connectStatusChanged(this, false);
                        }
                        SendMessage("Bluetooth disconnected");
                        System.Diagnostics.Debug.WriteLine("pen:笔断开连接通知");
                        #endregion
                    }
                    break;
                case PNF_PEN_USBDISCONNECTION:
                    {
                        SendMessage("USB disconnected");
                        System.Diagnostics.Debug.WriteLine("pen:USB未连接");
                    }
                    break;
                case PNF_PEN_NEWPAGE:
                    {
                        // NewPaged carries no data; subscribers only learn that the pen started a
                        // new page.
                        if (_newPaged != null)
                            _newPaged(this, new NewPageEventArgs());
                        System.Diagnostics.Debug.WriteLine("pen:创建新页");
                    }
                    break;
                case PNF_PEN_LONGPRESSBUTTON:
                    {
                        SendMessage("Long press button of sensor(duplicate page)");
                        System.Diagnostics.Debug.WriteLine("pen:长按页按钮");
                    }
                    break;
                #region 智能笔数据
                case PNF_PEN_PREPARESEND:
                    {
                        // Pen samples are dropped while IsPenConnected is false, for example after
                        // Dispose, or before the polling thread or ConnectedPen has seen a
                        // connection.
                        if (this.IsPenConnected != false)
                        {
                            #region 解析数据
                            // wParam is read as a pointer to a PenReceivingData structure, which
                            // is copied into managed memory while the hook runs.
                            PenReceivingData data = (PenReceivingData)Marshal.PtrToStructure(wParam, typeof(PenReceivingData));

                            int Force = data.P;
                            MakerState lsm = MakerState.None;
                            #endregion
                            System.Diagnostics.Debug.WriteLine("压力:" + Force + "  data.PenStatus:" + data.PenStatus);
                            System.Diagnostics.Debug.WriteLine("微课笔回调笔坐标 X:" + data.X + "   Y:" + data.Y);
                            System.Diagnostics.Debug.WriteLine("微课笔回调笔坐标 TX:" + data.TX + "   TY:" + data.TY);
                            #region 按钮颜色状态
                            // The button colour is read from PenTiming only when the sample's
                            // model code is 4; a value matching none of the listed MakerState
                            // members, or any other model, leaves MakerState.None.
                            if (data.ModelCode == 4)
                            {
                                switch ((MakerState)data.PenTiming)
                                {
                                    case MakerState.Red:
                                        lsm = MakerState.Red;
                                        break;
                                    case MakerState.Green:
                                        lsm = MakerState.Green;
                                        break;
                                    case MakerState.Yellow:
                                        lsm = MakerState.Yellow;
                                        break;
                                    case MakerState.Blue:
                                        lsm = MakerState.Blue;
                                        break;
                                    case MakerState.PenUp:
                                        lsm = MakerState.PenUp;
                                        break;
                                    case MakerState.Purple:
                                        lsm = MakerState.Purple;
                                        break;
                                    case MakerState.Black:
                                        lsm = MakerState.Black;
                                        break;
                                    case MakerState.EraserCap:
                                        lsm = MakerState.EraserCap;
                                        break;
                                    case MakerState.LowBattery:
                                        lsm = MakerState.LowBattery;
                                        break;
                                    case MakerState.BigEraser:
                                        lsm = MakerState.BigEraser;
                                        break;
                                }
                            }
                            #endregion
                            // Events carry TX and TY rounded to five decimal places; the X and Y
                            // fields are only logged here, but the manual calibration handler uses
                            // them.
                            Point point = new Point();
                            point.X = Math.Round((double)data.TX, 5);
                            point.Y = Math.Round((double)data.TY, 5);
                            switch ((PenStatus)data.PenStatus)
                            {
                                case PenStatus.PenDown:
                                    #region 通知该点值向下
                                    if (this._received != null)
                                        this._received(this, new EquilReceivedEventArgs
                                        {
                                            PenMode = PenStatus.PenDown,
                                            MakerState = lsm,
                                            NewPoint = point,
                                            Press = Force//压力值
                                        });
                                    #endregion
                                    // oldPoint links samples into strokes: PenDown leaves OldPoint
                                    // at its default (0,0) and records the start, and each PenMove
                                    // or PenUp reports the previous point, so a segment from
                                    // OldPoint to NewPoint can be drawn. Down at A, move to B and
                                    // up at C gives segments A-B and B-C.
                                    oldPoint = point;
                                    break;
                                case PenStatus.PenMove:
                                    #region 记录了点在点上运动和发送
                                    if (this._received != null)
                                        this._received(this, new EquilReceivedEventArgs
                                        {
                                            PenMode = PenStatus.PenMove,
                                            MakerState = lsm,
                                            NewPoint = point,
                                            OldPoint = oldPoint,
                                            Press = Force//压力值
                                        });
                                    #endregion
                                    oldPoint = point;
                                    break;
                                case PenStatus.PenUp:
                                    #region 通知该点的上值
                                    if (this._received != null)
                                        this._received(this, new EquilReceivedEventArgs
                                        {
                                            PenMode = PenStatus.PenUp,
                                            MakerState = lsm,
                                            NewPoint = point,
                                            OldPoint = oldPoint,
                                            Press = Force//压力值
                                        });
                                    #endregion
                                    oldPoint = point;
                                    break;
                                // Hover samples carry no OldPoint or pressure and do not update
                                // oldPoint, so the next PenMove still reports the last point
                                // drawn.
                                case PenStatus.PenHover:
                                    #region 接收到悬停信号
                                    if (this._received != null)
                                        this._received(this, new EquilReceivedEventArgs
                                        {
                                            PenMode = PenStatus.PenHover,
                                            MakerState = lsm,
                                            NewPoint = point,
                                        });
                                    #endregion
                                    break;
                            }
                        }
                    }
                    break;
                #endregion
                #region 手势接口
                case PNF_PEN_GESTURE:
                    {
                        System.Diagnostics.Debug.WriteLine("pen:WM_GESTUREMESSAGE");
                        // lParam is narrowed to int and then to its low byte before being read as
                        // a gesture; the double clockwise circle and any value not listed raise
                        // nothing.
                        switch ((GestureMessage)(byte)(int)lParam)
                        {
                            case GestureMessage.GestureCircleClockwise:
                                if (this._messaged != null)
                                    this._messaged(this, new MessageEventArgs { Message = "GESTURE CIRCLE CLOCKWISE" });
                                break;
                            case GestureMessage.GestureCircleCounterClockwise:
                                if (this._messaged != null)
                                    this._messaged(this, new MessageEventArgs { Message = "GESTURE CIRCLE COUNTERCLOCKWISE" });
                                break;
                            case GestureMessage.GestureClick:
                                if (this._messaged != null)
                                    this._messaged(this, new MessageEventArgs { Message = "GESTURE CLICK" });
                                break;
                            case GestureMessage.GestureDoubleCircleClockwise:
                                break;
                        }
                    }
                    break;
                #endregion
                #region 消息接收器链接和智能笔状态
                case PNF_PEN_CONNECTION:
                    {
                        #region 接收智能笔连接状态
                        // wParam points to a PenConditionData structure; its fields are logged,
                        // and the station position is mapped to a name below.
                        PenConditionData data = (PenConditionData)Marshal.PtrToStructure(wParam, typeof(PenConditionData));
                        string USBConnection = data.USBConnection == 1 ? "USB" : "BT";
                        string StationPosition = null;
                        System.Diagnostics.Debug.WriteLine("pen:WM_PENCONNECTION=BatteryPen:" + data.BatteryPen
                            + "=BatteryStation:" + data.BatteryStation
                            + "=ModelCode:" + data.ModelCode
                            + "+PenAlive:" + data.PenAlive
                            + "+StationPosition:" + data.StationPosition
                            + "+=USBConnection:" + data.USBConnection
                            );
                        // Positions 1 to 4 map to TOP, LEFT, RIGHT and BOTTOM; any other value
                        // gives null.
                        switch (data.StationPosition)
                        {
                            case 1:
                                StationPosition = "TOP";
                                break;
                            case 2:
                                StationPosition = "LEFT";
                                break;
                            case 3:
                                StationPosition = "RIGHT";
                                break;
                            case 4:
                                StationPosition = "BOTTOM";
                                break;
                            default:
                                StationPosition = null;
                                break;
                        }
                        // lParam holds the alive state, compared with the PNF_PEN_ALIVE values.
                        switch ((int)lParam)
                        {
                            #region 对于智能笔断开连接
                            case PNF_PEN_ALIVE_DISCONNECTION:
                                System.Diagnostics.Debug.WriteLine("pen:智能笔断开连接！=WM_PENCONNECTION");
                                // Dispose disconnects and marks the pen disconnected, so Messaged
                                // first reports that the device is disposed and then that the
                                // sensor closed.
                                this.Dispose();
                                if (this._messaged != null)
                                    this._messaged(this, new MessageEventArgs { Message = "sensor closed" });
                                break;
                            #endregion
                            #region 智能笔正在连接
                            case PNF_PEN_ALIVE_CONNECTING:
                                System.Diagnostics.Debug.WriteLine("pen:智能笔2=WM_PENCONNECTION！");
                                break;
                            #endregion
                            #region 对于智能笔连接
                            case PNF_PEN_ALIVE_CONNECTED:
                                System.Diagnostics.Debug.WriteLine("pen:智能笔3=WM_PENCONNECTION！");
                                // Setting isPenConnectExit ends the wait loop in ConnectedPen
                                // early; the model code saved here is what ConnectedPen later
                                // passes to the automatic calibration.
                                isPenConnectExit = true;
                                EquilModelCode = data.ModelCode;
                                if (this._messaged != null)
                                    this._messaged(this, new MessageEventArgs { Message = "Received first data." });

                                if (_connectStatusChanged != null)
                                {
                                    // Raised directly, as in the disconnect case, without writing
                                    // _isPenConnected; the setter or the next poll may raise it
                                    // again when the field changes from false.
                                    _connectStatusChanged(this, true);
                                }
                                break;
                            #endregion
                            default:
                                System.Diagnostics.Debug.WriteLine("pen:DEFAULT=WM_PENCONNECTION！");
                                break;
                        }
                        #endregion
                    }
                    break;
                #endregion
                case PNF_PEN_MCU_VERSION:
                    {
                        System.Diagnostics.Debug.WriteLine("pen:智能笔版本号！");
                        if (this._messaged != null)
                            this._messaged(this, new MessageEventArgs { Message = "Received WM_MCU_VERSION" });
                    }
                    break;
            }
            #endregion
        }
        /// <summary>
        /// 自动校准
        /// </summary>
        public void SetSetCalibrationAuto()
        {
            // Sends a fixed top point, then a fixed bottom point, then the end call. equil is not
            // checked, so calling this before Initialize throws NullReferenceException. The bottom
            // point here, (5911, 3508), differs from the one the private automatic calibration
            // sends, (5901, 3468).
            equil.SetCalibrationTop(1068, 341);
            equil.SetCalibrationButtom(5911, 3508);
            equil.SetCalibrationEnd();
        }
        /// <summary>
        /// 手动校准时处理智能笔消息
        /// </summary>
        private void SetCalibration(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handle)
        {
            #region 消息
            switch (msg)
            {
                case PNF_PEN_PREPARESEND:
                    {
                        PenReceivingData data = (PenReceivingData)Marshal.PtrToStructure(wParam, typeof(PenReceivingData));
                        // Only samples whose PenStatus value equals 3 count as a calibration
                        // click; all other samples are ignored in this mode.
                        if (data.PenStatus == 3)
                        {
                            switch (penCalibrationStatus)
                            {
                                case PenCalibrationStatus.CalTop:
                                    // clickIndex starts at -1. The first click in CalTop makes it
                                    // 0, saves the raw X and Y as startPoint and prompts for the
                                    // end point; the next click in CalBottom makes it 1 and saves
                                    // endPoint.
                                    clickIndex++;
                                    if (clickIndex == 0)
                                    {
                                        penCalibrationStatus = PenCalibrationStatus.CalBottom;
                                        startPoint = new Point(data.X, data.Y);

                                        #region 提示校准终点
                                        if (calibration != null)
                                            calibration.SetPoint(RegionPoints.EndPoint);
                                        #endregion
                                    }
                                    break;
                                case PenCalibrationStatus.CalBottom:
                                    clickIndex++;
                                    if (clickIndex == 1)
                                    {
                                        endPoint = new Point(data.X, data.Y);
                                        #region 写入校准数据
                                        // When Save returns true, both points go to the library in
                                        // the order top, bottom, end, and calibration mode ends so
                                        // WindowProc returns to GetData; otherwise the window is
                                        // asked for the start point again and the click sequence
                                        // restarts from -1.
                                        if (calibration != null && calibration.Save())
                                        {
                                            equil.SetCalibrationTop(startPoint.X, startPoint.Y);
                                            equil.SetCalibrationButtom(endPoint.X, endPoint.Y);
                                            equil.SetCalibrationEnd();
                                            isSetCalibration = false;
                                        }
                                        else
                                        {
                                            calibration.SetPoint(RegionPoints.StartPoint);

                                            clickIndex = -1;
                                            penCalibrationStatus = PenCalibrationStatus.CalTop;
                                        }
                                        #endregion
                                    }
                                    else
                                    {
                                        // A CalBottom click that does not bring clickIndex to
                                        // exactly 1 restarts the sequence in the same way.
                                        calibration.SetPoint(RegionPoints.StartPoint);

                                        clickIndex = -1;
                                        penCalibrationStatus = PenCalibrationStatus.CalTop;
                                    }
                                    break;
                                case PenCalibrationStatus.CalEnd:

                                    break;
                            }
                            // Pauses the window's thread for 10 ms after each counted click.
                            Thread.Sleep(10);
                        }
                    }
                    break;
                default:
                    break;
            }
            #endregion
        }
        #endregion

        /// <summary>
        ///  断开智能笔连接
        /// </summary>
        public void DisConnected()
        {
            // Only the native disconnect is called; IsPenConnected keeps its value until the
            // polling thread, within about two seconds, or another check reads the new state.
            if (equil == null) return;
            equil.OnDisconnect();
        }
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="msg">消息</param>
        private void SendMessage(string msg)
        {
            // Raises Messaged with the given text when there is a subscriber; GetData uses it for
            // the sensor, disconnection and long-press notices.
            if (_messaged != null)
            {
                if (_messaged != null)
                {
                    _messaged(this, new MessageEventArgs { Message = msg });
                }
            }
        }
        /// <summary>
        /// 设置绘图区域
        /// </summary>
        /// <param name="width">用来【绘制区域的宽度】</param>
        /// <param name="height">用来【绘制区域的高度】</param>
        public void SetDrawRect(double width, double height)
        {
            // Unlike Initialize, this makes no size check; before Initialize equil is null and the
            // call throws NullReferenceException.
            this.width = width;
            this.height = height;
            equil.SetDrawRect(this.width, this.height);
        }

        /// <summary>
        /// 连接智能笔
        /// </summary>
        /// <param name="hwnd">窗口句柄</param>
        private void ConnectedPen(IntPtr hwnd)
        {
            // The receive handle is set first so that messages the library sends during the search
            // reach the hooked window; PortSearch runs only when FindDevice returns false.
            equil.SetReciveHandle(hwnd);
            equil.SetDrawRect(width, height);
            if (!equil.FindDevice())
            {
                equil.PortSearch();
            }
            #region 等待连接，直到超时
            // Polls every 100 ms until GetData reports a connected pen or the elapsed count
            // reaches the timeout. With the default of 10000 the loop runs at most 100 times; with
            // 250 it stops at 300, because the count grows in steps of 100.
            int checktimes = 0;
            byte checkspan = 100;
            while (!isPenConnectExit)
            {
                Thread.Sleep(checkspan);
                //单位：毫秒
                checktimes += checkspan;
                if (checktimes >= timeout)
                {
                    break;
                }
            }
            #endregion
            // The flag is cleared so the next Connected call waits again; the connection state is
            // then read directly from the library, and the fixed calibration is sent only if the
            // library reports a connection.
            isPenConnectExit = false;
            IsPenConnected = equil.CheckConnect();
            SetCalibration(EquilModelCode, caliration);
        }
        /// <summary>
        /// 根据连接状态发送提示消息
        /// </summary>
        private void ConnectedUISet()
        {
            if (this._messaged != null)
            {
                // Reports Connected and marks the pen as running only when a Messaged subscriber
                // exists; with no subscriber, isPenRunning is left unchanged.
                if (IsPenConnected)
                {
                    isPenRunning = true;
                    if (this._messaged != null)
                    {
                        this._messaged(this, new MessageEventArgs { Message = "Connected" });
                    }
                }
                else
                {
                    if (this._messaged != null)
                    {
                        this._messaged(this, new MessageEventArgs { Message = "Either device is off or not in good connection. Check device and try again or pair it again." });
                    }
                }
            }
        }
        /// <summary>
        /// 自动校正
        /// </summary>
        /// <param name="equilModelCode">智能笔型号代码</param>
        /// <param name="calibration">校准</param>
        private void SetCalibration(int equilModelCode, CalibrationModel calibration)
        {
            // Sends the fixed top point (1068, 341) and bottom point (5901, 3468), then the end
            // call, only when IsPenConnected is true; otherwise nothing is sent.
            Point Top = new Point(1068, 341), Bottom = new Point(5901, 3468);
            if (IsPenConnected)
            {
                equil.SetCalibrationTop(Top.X, Top.Y);
                equil.SetCalibrationButtom(Bottom.X, Bottom.Y);
                equil.SetCalibrationEnd();
            }
        }
    }
}
