/*
 * Carries one pen sample from EquilPen.GetData to Received handlers. The setters are internal, so
 * only this assembly fills in the values and handlers can only read them. For PenDown and
 * PenHover, OldPoint stays at its default (0,0), and hover samples also leave Press at 0.
 */
using System;
using System.Windows;

namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 提供与“接收到笔信号事件”相关的值。
    /// </summary>
    public sealed class EquilReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// 获取智能笔笔尖状态
        /// </summary>
        public PenStatus PenMode
        {
            get;
            internal set;
        }

        /// <summary>
        /// 获取按钮状态，主要用于判断是红、绿、黄等颜色。
        /// </summary>
        public MakerState MakerState
        {
            get;
            internal set;
        }

        /// <summary>
        /// 获取力量值
        /// </summary>
        public int Press
        {
            get;
            internal set;
        }

        /// <summary>
        /// 获取上一个抵达的坐标点
        /// </summary>
        public Point OldPoint
        {
            get;
            internal set;
        }

        /// <summary>
        /// 获取当前坐标点
        /// </summary>
        public Point NewPoint
        {
            get;
            internal set;
        }
    }
}
