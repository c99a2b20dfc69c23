/*
 * Builds ink strokes on an InkCanvas from pointer positions and pressure values. SetPen sets the
 * drawing attributes. OpenRender then starts a stroke with one point and adds it to the canvas at
 * once, and DrawNewLine appends points to that same stroke so the ink grows while the user draws.
 * EraserSelect erases ink inside a rectangle. The canvas must be assigned through inkCanv before
 * any drawing or erasing.
 */
using System.Collections.Generic;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using FenroVia.SyvaNo.Models;

namespace FenroVia.SyvaNo.Controls
{
    public class InkCanvasStrokes
    {
        #region 字段

        private DrawingAttributes pen;
        private StylusPointCollection points;
        private Stroke curStroke;

        #endregion

        #region 属性

        private InkCanvas c;
        public InkCanvas inkCanv
        {
            get { return c; }
            set { c = value; }
        }

        #endregion

        #region 构造函数


        public InkCanvasStrokes()
        {
        }

        #endregion

        #region 方法

        /// <summary>
        /// 设置画笔
        /// </summary>
        /// <param name="color"></param>
        /// <param name="thickness"></param>
        public void SetPen( Color color, double thickness)
        {
            pen = new DrawingAttributes();
            pen.Color = color;
            pen.Width = thickness;
            pen.Height = thickness;
        }

        /// <summary>
        /// 点按下
        /// </summary>
        /// <param name="mouseDownPoint"></param>
        /// <param name="press"></param>
        public void OpenRender(Point mouseDownPoint, double press)
        {
            // Pressure arrives scaled by 1000 and is capped at 0.9 when it exceeds 1. For example,
            // 500 gives 0.5 and 1500 gives 0.9.
            float newPress = (float)(press / 1000);
            if (newPress > 1)
            {
                newPress = 0.9f;
            }
            points = new StylusPointCollection();
            points.Add(new StylusPoint(mouseDownPoint.X, mouseDownPoint.Y, newPress));
            // The stroke uses the drawing attributes from the most recent SetPen call.
            curStroke = new Stroke(points, pen);

            inkCanv.Strokes.Add(curStroke);
        }

        /// <summary>
        /// 生成一条线的核心算法
        /// </summary>
        /// <param name="pointStyle"></param>
        public void DrawNewLine(PointStyle pointStyle)
        {
            // Uses the same scaling and 0.9 cap as OpenRender.
            float oldPress = (float)(pointStyle.OldPress / 1000);
            float newPress = (float)(pointStyle.NewPress / 1000);
            if (oldPress > 1)
            {
                oldPress = 0.9f;
            }
            if (newPress > 1)
            {
                newPress = 0.9f;
            }
            // The point at pX,pY gets the OldPress pressure and the point at cX,cY gets the
            // NewPress pressure, and they are appended in that order. OpenRender must have run
            // first so that curStroke exists.
            StylusPoint newPoint = new StylusPoint(pointStyle.pX, pointStyle.pY, oldPress);
            StylusPoint oldPoint = new StylusPoint(pointStyle.cX, pointStyle.cY, newPress);
            
            curStroke.StylusPoints.Add(newPoint);
            curStroke.StylusPoints.Add(oldPoint);
        }

        /// <summary>
        /// 关闭图层
        /// </summary>
        public void CloseRender()
        {
        }
        #endregion

        #region 墨迹橡皮擦框选

        public void EraserSelect(Point p1, Point p2)
        {
            // The corners are listed in order around the box, so they form a closed outline
            // whatever corner p1 is.
            var inkRec = new List<Point>();
            inkRec.Add(p1);
            inkRec.Add(new Point(p2.X, p1.Y));
            inkRec.Add(p2);
            inkRec.Add(new Point(p1.X, p2.Y));
            // The two points are opposite corners of the box, and the ink inside it is erased.
            inkCanv.Strokes.Erase(inkRec);
        }
        #endregion
    }
}
