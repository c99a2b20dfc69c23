/*
 * One ring of the chart: callers set Brush, Thickness and Value, and PieChartListBox writes
 * Length, StrokeDashArray and Angle on each recompute, with a notification even when the value is
 * unchanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace FenroVia.SyvaNo.Controls
{
    public class PieChartModel : INotifyPropertyChanged
    {
        #region 字段
        /// <summary>
        /// The setters below raise PropertyChanged, so the drawn rings follow each recompute.
        /// </summary>
        private SolidColorBrush brush1;
        private double thickness1;
        private int value1;
        private DoubleCollection strokeDashArray1;
        private double length1;
        private double angle;
        #endregion

        #region 属性
        public SolidColorBrush Brush { get => brush1; set { brush1 = value; OnPropertyChanged("Brush"); } }
        /// <summary>
        /// This is the sort key in PieChartListBox and also divides the dash length there, so a
        /// thickness of 0 gives an infinite dash.
        /// </summary>
        public double Thickness { get => thickness1; set { thickness1 = value; OnPropertyChanged("Thickness"); } }
        /// <summary>
        /// Values are summed as a double for the share, so a total of zero makes every share NaN.
        /// </summary>
        public int Value { get => value1; set { value1 = value; OnPropertyChanged("Value"); } }
        public DoubleCollection StrokeDashArray { get => strokeDashArray1; set { strokeDashArray1 = value; OnPropertyChanged("StrokeDashArray"); } }
        public double Length { get => length1; set { length1 = value; OnPropertyChanged("Length"); } }
        public double Angle { get => angle; set { angle = value; OnPropertyChanged("Angle"); } }
        #endregion

        #region  事件
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(String propertyName)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a call on null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
