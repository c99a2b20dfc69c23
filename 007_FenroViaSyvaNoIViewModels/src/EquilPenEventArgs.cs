/*
 * Event data carrying one PointStyle value to handlers, such as those of the OnPenReceived event
 * in IEquilRecorderControlViewModel.
 */
using System;
using FenroVia.SyvaNo.Models;

namespace FenroVia.SyvaNo.IViewModels
{
    public class EquilPenEventArgs : EventArgs
    {
        private PointStyle pointStyle;

        /// <summary>
        /// 数字笔信息
        /// </summary>
        public PointStyle PointStyle
        {
            get { return pointStyle; }
            set { pointStyle = value; }
        }
    }
}
