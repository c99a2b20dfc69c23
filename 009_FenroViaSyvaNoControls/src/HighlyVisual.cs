/*
 * Lets a Canvas draw strokes straight into DrawingVisuals kept in its own VisualCollection rather
 * than child elements, and shows them to WPF through the VisualChildrenCount and GetVisualChild
 * overrides. The layer at index 0 is the live one. DrawNewLine and DrawNewGeometry each add to a
 * list of lines or curves and then redraw the whole list into that layer, creating it first if
 * there is none. CloseRender ends a stroke: it clears both lists, takes out the live layer, puts a
 * fresh one at index 0 and returns the finished layer for the caller to keep. Both drawing methods
 * share one pen and freeze it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Diagnostics;

namespace FenroVia.SyvaNo.Controls
{
    public class HighlyVisual : Canvas
    {
        VisualCollection _children;
        DrawingVisual ob;
        /// <summary>
        /// The draw methods freeze this pen, so SetPen replaces it rather than editing it.
        /// </summary>
        Pen pen = new Pen(Brushes.Black, 1);
        List<Point[]> points = new List<Point[]>();//点集合
        List<Geometry> geometryList = new List<Geometry>();//曲线集合
        PointCollection pcol = new PointCollection();//当前笔划的点集合
        List<DrawingVisual> lastDv = new List<DrawingVisual>();//缓存上一笔划
        DrawingContext dcont = null;
        public HighlyVisual()
        {
            _children = new VisualCollection(this);
            this.SnapsToDevicePixels = true;//使用点对齐像素，提升效率
            ob = new DrawingVisual();
            addvisual(ob);

        }
        /// <summary>
        /// 清理所有重绘过的图像
        /// </summary>
        public void Clear()
        {
            // Only the last layer is removed. When the live layer is the only one, that is the
            // layer removed, and the next draw call opens a new one.
            if (_children.Count > 0)
                _children.RemoveAt(_children.Count - 1);
        }
        protected override int VisualChildrenCount
        {
            get
            {
                return _children.Count;
            }
        }
        /// <summary>
        /// 取数组第一个DrawingVisual图层对象
        /// </summary>
        DrawingVisual DrawVisual
        {
            get
            {
                // With no layers this returns a new DrawingVisual outside the collection, so
                // nothing drawn into it would show. The draw methods open a layer first to avoid
                // that.
                try
                {
                    return (DrawingVisual)_children[0];
                }
                catch
                {
                    return new DrawingVisual();
                }
            }
        }
        /// <summary>
        /// 根据索引值end提取出nVisual对象
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override Visual GetVisualChild(int index)
        {
            // An index out of range yields a new detached visual rather than an exception.
            if (index < 0 || index >= _children.Count)
            {
                return new DrawingVisual();
            }
            return _children[index];
        }
        /// <summary>
        /// 添加图层对象的 visual方法
        /// </summary>
        /// <param name="ob"></param>
        public void addvisual(Visual ob)
        {
            _children.Add(ob);
        }
        /// <summary>
        /// 清除所有图层对象
        /// </summary>
        public void clearvisual()
        {
            // CloseRender clears the stored points and curves, then Clear drops every layer,
            // including the one CloseRender just added. DrawNewLine and DrawNewGeometry recreate a
            // layer on demand.
            if (_children.Count > 0)
                CloseRender();
            _children.Clear();
        }
        /// <summary>
        /// 设置画笔
        /// </summary>
        /// <param name="brush"></param>
        /// <param name="thickness"></param>
        public void SetPen(Brush brush, double thickness)
        {
            // The brush is compared by reference, so a different brush object with the same colour
            // still gets a new pen. A new Pen is built because the current one may be frozen.
            if (brush != pen.Brush)
            {
                pen = new Pen(brush, pen.Thickness);
            }
            if (thickness != pen.Thickness)
            {
                pen = new Pen(pen.Brush, thickness);
            }
        }
        public Pen GetPen()
        {
            return pen;
        }
        /// <summary>
        /// 生成一条线的核心算法
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        public void DrawNewLine(Point point1, Point point2)
        {
            if (!(_children.Count > 0))
                OpenRender();//没有层，开启层
            // Each call adds one segment and then redraws every segment of the stroke, so the work
            // per call grows with the stroke's length.
            points.Add(new Point[] { point1, point2 });
            Debug.WriteLine("dbg:绘制一条线points数量:" + points.Count + " *** p1:" + point1.X + "," + point1.Y + "---p2:" + point2.X + "," + point2.Y);
            dcont = DrawVisual.RenderOpen();
            // Freezing makes the pen read-only, which is why SetPen builds a new Pen rather than
            // changing this one.
            pen.Freeze();
            points.ForEach((ps) =>
            {
                dcont.DrawLine(pen, ps[0], ps[1]);//画笔Pen，作用于图层的DrawVisual属性
            });
            dcont.Close();//关闭后图层才可有控制才效果
        }
        /// <summary>
        /// 生成一条曲线的核心算法
        /// </summary>
        public void DrawNewGeometry(Point oldPoint, Point newPoint, Point point)
        {        
            //此方法绘制的圆滑曲线使用QuadraticBezierSegment

            QuadraticBezierSegment segment = new QuadraticBezierSegment();
            segment.IsSmoothJoin = true;
            segment.IsStroked = true;
            segment.Point1 = point;
            // The curve starts at oldPoint, bends toward point as its control point and ends at
            // newPoint. For example, (0,0) with control (10,0) and end (10,10) passes (7.5,2.5) at
            // its midpoint.
            segment.Point2 = newPoint;


            //绘制一条曲线
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = oldPoint;
            pathFigure.Segments.Add(segment);

            Geometry geometry = new PathGeometry() { Figures = new PathFigureCollection(new PathFigure[] { pathFigure }) };

            geometryList.Add(geometry);


            if (!(_children.Count > 0))
                OpenRender();//没有层，开启层

            // RenderOpen starts the layer's content afresh, so after this call the layer shows
            // only the curve list, not lines drawn into it by DrawNewLine.
            dcont = DrawVisual.RenderOpen();
            pen.Freeze();

            geometryList.ForEach((ps) =>
            {
                dcont.DrawGeometry(pen.Brush, pen, ps);//画笔Pen，作用于图层的DrawVisual属性
            });
            dcont.Close();//关闭后图层才可有控制才效果            
        }
        /// <summary>
        /// 关闭图层
        /// </summary>
        public Visual CloseRender()
        {
            try
            {
                if (_children.Count > 0)
                {
                    // The finished layer is captured before removal so it can be handed back to
                    // the caller.
                    DrawingVisual drawingVisual = DrawVisual;
                    points.Clear();
                    geometryList.Clear();
                    if (_children.Count > 0)
                        _children.Remove(DrawVisual);
                    ob = new DrawingVisual();
                    // The new empty layer goes in at index 0, so it is the one drawn into next even
                    // when the caller has added the finished layer back.
                    _children.Insert(0, ob);

                    // The returned layer is no longer a child here unless the caller adds it back
                    // with addvisual.
                    return drawingVisual;
                }
                return null;
            }
            catch (Exception)
            {
                //有绘制时快速退出编辑状态会出问题
                return null;
            }            
        }
        /// <summary>
        /// 开启图层
        /// </summary>
        public void OpenRender()
        {
            if (!(_children.Count > 0))
            {
                ob = new DrawingVisual();
                addvisual(ob);
            }
            // Only the line list is reset here; the curves stay until CloseRender.
            points.Clear();
        }
    }
}
