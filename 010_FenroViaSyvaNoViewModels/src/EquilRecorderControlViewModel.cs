using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Interop;
using System.Windows.Media;
using FenroVia.ADSL.EquilHandler;
using FenroVia.MicroFile.Structure;
using FenroVia.SyvaNo.Controls;
using FenroVia.SyvaNo.IViewModels;
using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.ViewModels.MvvmFrame;
using Page = FenroVia.SyvaNo.Models.Page;

namespace FenroVia.SyvaNo.ViewModels
{
    /// <summary>
    /// 录制界面的智能笔与画布视图模型：把智能笔驱动接到画布上
    /// </summary>
    public class EquilRecorderControlViewModel : ViewModelBase, IEquilRecorderControlViewModel
    {
        #region 字段

        /// <summary>
        /// The pen driver is a single instance, so only the view model created last listens to
        /// it. An older one (the control loaded again) is detached first, so no sample is drawn
        /// or recorded twice.
        /// </summary>
        private static EquilRecorderControlViewModel penListener;

        /// <summary>
        /// 宿主窗口句柄，智能笔消息发到这里
        /// </summary>
        private IntPtr hwnd;
        private InkCanvas curCanvas;
        /// <summary>
        /// 实时绘制智能笔笔迹
        /// </summary>
        private InkCanvasStrokes inkCanvasStrokes;
        private bool isPenInitialized = false;
        /// <summary>
        /// 是否接收笔迹（录制中）
        /// </summary>
        private bool isStart = false;
        /// <summary>
        /// 是否有一笔正在书写（已落笔未抬笔）
        /// </summary>
        private bool isDrawing = false;
        /// <summary>
        /// 上一个采样点的压力
        /// </summary>
        private double lastPress;
        private int curthisPageIndex;
        private double eraseSize = 20;
        private double width;
        private double height;
        private Size inkCanvasSizeBefore;
        private Size inkCanvasSizeAfter;

        #endregion

        #region 事件

        /// <summary>
        /// 智能笔已连接
        /// </summary>
        public event EventHandler OnPenConned;
        /// <summary>
        /// 智能笔已断开
        /// </summary>
        public event EventHandler OnPenDisConned;
        /// <summary>
        /// 接收数据事件
        /// </summary>
        public event EventHandler<EquilPenEventArgs> OnPenReceived;
        /// <summary>
        /// 智能笔新建页
        /// </summary>
        public event EventHandler<NewPageEventArgs> OnNewPaged;

        #endregion

        #region 属性

        /// <summary>
        /// 当前画布
        /// </summary>
        public InkCanvas CurCanvas
        {
            get { return curCanvas; }
        }

        /// <summary>
        /// 橡皮擦大小
        /// </summary>
        public double EraseSize
        {
            get { return eraseSize; }
        }

        /// <summary>
        /// 画布改变前的尺寸
        /// </summary>
        public Size InkCanvasSizeBefore
        {
            get { return inkCanvasSizeBefore; }
            set { inkCanvasSizeBefore = value; }
        }

        /// <summary>
        /// 画布改变后（当前）的尺寸，笔迹点按它记录页面大小
        /// </summary>
        public Size InkCanvasSizeAfter
        {
            get { return inkCanvasSizeAfter; }
            set { inkCanvasSizeAfter = value; }
        }

        /// <summary>
        /// 当前页序号（-1为封面页）
        /// </summary>
        public int CurthisPageIndex
        {
            get { return curthisPageIndex; }
            set { curthisPageIndex = value; }
        }

        /// <summary>
        /// 绘制区域的宽
        /// </summary>
        public double Width
        {
            get { return width; }
            private set { width = value; }
        }

        /// <summary>
        /// 绘制区域的高
        /// </summary>
        public double Height
        {
            get { return height; }
            private set { height = value; }
        }

        /// <summary>
        /// 智能笔是否已连接
        /// </summary>
        public bool IsPenConnection
        {
            get { return EquilPen.Introduction.IsPenConnected; }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="win">宿主窗口</param>
        /// <param name="mainCanvas">绘制画布</param>
        /// <param name="width">绘制区域的宽</param>
        /// <param name="height">绘制区域的高</param>
        public EquilRecorderControlViewModel(Window win, InkCanvas mainCanvas, double width, double height)
        {
            curCanvas = mainCanvas;
            Width = width;
            Height = height;
            InkCanvasSizeBefore = new Size(width, height);
            InkCanvasSizeAfter = new Size(width, height);
            inkCanvasStrokes = new InkCanvasStrokes() { inkCanv = curCanvas };
            hwnd = new WindowInteropHelper(win).EnsureHandle();

            if (penListener != null)
            {
                penListener.DetachPen();
            }
            penListener = this;
            EquilPen.Introduction.Received += Pen_Received;
            EquilPen.Introduction.NewPaged += Pen_NewPaged;
            EquilPen.Introduction.ConnectStatusChanged += Pen_ConnectStatusChanged;
            curCanvas.SizeChanged += UserControl_SizeChanged;

            InitPen();
            SetPenMode();
        }

        #endregion

        #region 智能笔

        /// <summary>
        /// 以窗口句柄和绘制区域初始化智能笔
        /// </summary>
        private void InitPen()
        {
            // The driver refuses an empty area and then never hooks the window, so a control
            // that was not laid out yet is initialised later, by its first real size.
            if (Width <= 0 || Height <= 0)
            {
                return;
            }
            EquilPen.Introduction.Initialize(hwnd, Width, Height);
            isPenInitialized = true;
        }

        /// <summary>
        /// 停止接收智能笔事件
        /// </summary>
        private void DetachPen()
        {
            EquilPen.Introduction.Received -= Pen_Received;
            EquilPen.Introduction.NewPaged -= Pen_NewPaged;
            EquilPen.Introduction.ConnectStatusChanged -= Pen_ConnectStatusChanged;
            curCanvas.SizeChanged -= UserControl_SizeChanged;
        }

        /// <summary>
        /// 连接智能笔
        /// </summary>
        public void Connection()
        {
            // Callers run this on pool threads, where an exception would end the program, and
            // retry every few seconds; a failed attempt just leaves the pen unconnected.
            try
            {
                EquilPen.Introduction.Connected();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("wkx:连接智能笔出错：" + ex.Message);
            }
        }

        /// <summary>
        /// 断开智能笔
        /// </summary>
        public void DisConnection()
        {
            try
            {
                EquilPen.Introduction.DisConnected();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("wkx:断开智能笔出错：" + ex.Message);
            }
        }

        /// <summary>
        /// 用于刷新画布绘制区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UserControl_SizeChanged(object sender, RoutedEventArgs e)
        {
            // Pen points arrive scaled to the driver's drawing area, so that area follows the
            // canvas's own size.
            if (curCanvas.ActualWidth <= 0 || curCanvas.ActualHeight <= 0)
            {
                return;
            }
            Width = curCanvas.ActualWidth;
            Height = curCanvas.ActualHeight;
            if (!isPenInitialized)
            {
                InitPen();
                return;
            }
            EquilPen.Introduction.SetDrawRect(Width, Height);
        }

        /// <summary>
        /// 智能笔连接状态改变
        /// </summary>
        private void Pen_ConnectStatusChanged(object sender, bool isConnected)
        {
            // The driver raises this on its polling thread too, so the handlers run on the UI
            // thread.
            curCanvas.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (isConnected)
                {
                    if (OnPenConned != null)
                        OnPenConned(this, EventArgs.Empty);
                }
                else
                {
                    if (OnPenDisConned != null)
                        OnPenDisConned(this, EventArgs.Empty);
                }
            }));
        }

        /// <summary>
        /// 智能笔新建页
        /// </summary>
        private void Pen_NewPaged(object sender, NewPageEventArgs e)
        {
            if (OnNewPaged != null)
                OnNewPaged(this, e);
        }

        /// <summary>
        /// 接收到智能笔数据：画到画布上并转成PointStyle通知
        /// </summary>
        private void Pen_Received(object sender, EquilReceivedEventArgs e)
        {
            // Nothing is taken while recording is stopped or on the cover page, where nothing is
            // recorded either.
            if (!isStart || curthisPageIndex == -1)
            {
                return;
            }
            DrawingAttributes pen = GetPen();
            PointStyle pointStyle = new PointStyle();
            switch (e.PenMode)
            {
                case PenStatus.PenDown:
                    pointStyle.EventType = 1;
                    // A down sample has no previous point: its segment starts where it ends.
                    pointStyle.pX = e.NewPoint.X;
                    pointStyle.pY = e.NewPoint.Y;
                    pointStyle.OldPress = e.Press;
                    inkCanvasStrokes.SetPen(pen.Color, pen.Width);
                    inkCanvasStrokes.OpenRender(e.NewPoint, e.Press);
                    isDrawing = true;
                    break;
                case PenStatus.PenMove:
                case PenStatus.PenUp:
                    // A move or lift without a down taken here (recording started mid-stroke)
                    // belongs to no stroke.
                    if (!isDrawing)
                    {
                        return;
                    }
                    pointStyle.EventType = e.PenMode == PenStatus.PenMove ? 2 : 3;
                    pointStyle.pX = e.OldPoint.X;
                    pointStyle.pY = e.OldPoint.Y;
                    pointStyle.OldPress = lastPress;
                    break;
                default:
                    return;
            }
            pointStyle.cX = e.NewPoint.X;
            pointStyle.cY = e.NewPoint.Y;
            pointStyle.NewPress = e.Press;
            pointStyle.PenSize = pen.Width;
            pointStyle.penColor = pen.Color.ToString();
            pointStyle.pageWidth = InkCanvasSizeAfter.Width;
            pointStyle.pageHeight = InkCanvasSizeAfter.Height;
            lastPress = e.Press;

            if (pointStyle.EventType != 1)
            {
                inkCanvasStrokes.DrawNewLine(pointStyle);
            }
            if (pointStyle.EventType == 3)
            {
                inkCanvasStrokes.CloseRender();
                isDrawing = false;
            }
            if (OnPenReceived != null)
                OnPenReceived(this, new EquilPenEventArgs() { PointStyle = pointStyle });
        }

        #endregion

        #region 录制

        /// <summary>
        /// 开始接收笔迹
        /// </summary>
        public void Start()
        {
            isStart = true;
        }

        /// <summary>
        /// 停止接收笔迹
        /// </summary>
        public void Stop()
        {
            isStart = false;
            isDrawing = false;
        }

        #endregion

        #region 画布

        /// <summary>
        /// 画笔模式
        /// </summary>
        public void SetPenMode()
        {
            // Only pen input is recorded, so the mouse does not ink the canvas; pen strokes are
            // added by code.
            curCanvas.EditingMode = InkCanvasEditingMode.None;
        }

        /// <summary>
        /// 橡皮擦模式
        /// </summary>
        public void SetEraseMode()
        {
            curCanvas.EraserShape = new EllipseStylusShape(EraseSize, EraseSize);
            curCanvas.EditingMode = InkCanvasEditingMode.EraseByPoint;
        }

        /// <summary>
        /// 获取画笔
        /// </summary>
        public DrawingAttributes GetPen()
        {
            return curCanvas.DefaultDrawingAttributes;
        }

        /// <summary>
        /// 设置画笔
        /// </summary>
        public void SetPen(DrawingAttributes drawingAttributes)
        {
            curCanvas.DefaultDrawingAttributes = drawingAttributes;
        }

        /// <summary>
        /// 清空画布并重绘某页的笔迹（null为空白页）
        /// </summary>
        /// <param name="page">页</param>
        public void ChangeDrawed(Page page)
        {
            curCanvas.Strokes.Clear();
            if (page == null || page.commands == null)
            {
                return;
            }
            InkCanvasStrokes pageStrokes = new InkCanvasStrokes() { inkCanv = curCanvas };
            // Replayed in recording order, so an eraser removes only the ink drawn before it.
            foreach (Command command in page.commands.OrderBy(c => c.start))
            {
                if (command.eventArgs == null)
                {
                    continue;
                }
                if (command.eventArgs.points != null && command.eventArgs.points.Count > 0)
                {
                    DrawPoints(pageStrokes, command.eventArgs.points);
                }
                if (command.eventArgs.erasers != null && command.eventArgs.erasers.Count > 0)
                {
                    ErasePoints(command.eventArgs.erasers);
                }
            }
        }

        /// <summary>
        /// 重绘一笔
        /// </summary>
        private void DrawPoints(InkCanvasStrokes strokes, List<PointStyle> points)
        {
            List<PointStyle> canvasPoints = points.Select(p => ToCanvas(p)).ToList();
            PointStyle first = canvasPoints[0];
            strokes.SetPen((Color)ColorConverter.ConvertFromString(first.penColor), first.PenSize);
            strokes.OpenRender(new Point(first.cX, first.cY), first.NewPress);
            for (int i = 1; i < canvasPoints.Count; i++)
            {
                strokes.DrawNewLine(canvasPoints[i]);
            }
            strokes.CloseRender();
        }

        /// <summary>
        /// 重做一次擦除
        /// </summary>
        private void ErasePoints(List<PointStyle> erasers)
        {
            foreach (PointStyle eraser in erasers)
            {
                PointStyle p = ToCanvas(eraser);
                List<Point> path = new List<Point>();
                // A start sample carries the end of the previous erase as its previous point, so
                // only its own position is erased; later samples erase from the previous one.
                if (p.EventType != 1)
                {
                    path.Add(new Point(p.pX, p.pY));
                }
                path.Add(new Point(p.cX, p.cY));
                curCanvas.Strokes.Erase(path, new EllipseStylusShape(p.PenSize, p.PenSize));
            }
        }

        /// <summary>
        /// 把按记录时页面大小保存的点换算到当前画布大小
        /// </summary>
        private PointStyle ToCanvas(PointStyle point)
        {
            // The same rescaling as at save: positions by each axis, the size by the width ratio.
            double scaleX = InkCanvasSizeAfter.Width / point.pageWidth;
            double scaleY = InkCanvasSizeAfter.Height / point.pageHeight;
            return new PointStyle()
            {
                cX = point.cX * scaleX,
                cY = point.cY * scaleY,
                pX = point.pX * scaleX,
                pY = point.pY * scaleY,
                OldPress = point.OldPress,
                NewPress = point.NewPress,
                PenSize = point.PenSize * scaleX,
                penColor = point.penColor,
                pageWidth = InkCanvasSizeAfter.Width,
                pageHeight = InkCanvasSizeAfter.Height,
                time = point.time,
                EventType = point.EventType
            };
        }

        #endregion
    }
}
