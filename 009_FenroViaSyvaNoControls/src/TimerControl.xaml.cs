/*
 * Keeps a time of day as an hour:minute string and turns it into two needle angles. Setting
 * TimeStr raises its change notice, splits the text on an ASCII or full-width colon and passes the
 * parts to initialDateTime, which sets Hour and Minute. The two buttons read TimeStr back, step
 * the hour by one within 1 to 24, and write a zero-padded string through the same setter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Timers;
using System.Windows.Media.Animation;

namespace FenroVia.SyvaNo.Controls
{
    /// <summary>
    /// 时间设定面板，可以选择设定时间
    /// </summary>
    public partial class TimerControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string info)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(info));
        }
        /// <summary>
        /// 设置或获取hour:minute格式时间
        /// </summary>
        public string TimeStr { get { return timeStr; }
            set {
                string _temp = timeStr;
                timeStr = value;
                OnPropertyChanged("TimeStr");
                string[] str = value.Split(new string[] {":","："},StringSplitOptions.None);
                if (str.Length > 1)
                    initialDateTime(Convert.ToDouble(str[0]), Convert.ToDouble(str[1]));
                else
                    timeStr = _temp;

            }
        }
        /// <summary>
        /// 时针指向的角度，0-360度
        /// </summary>
        public double Hour { set { _hour = value; OnPropertyChanged("Hour"); } get { return _hour; } }
        /// <summary>
        /// 分针指向的角度，0-360度
        /// </summary>
        public double Minute { set { _minute = value; OnPropertyChanged("Minute"); } get { return _minute; } }

        private double _hour = 0;
        private double _minute = 0;
        private string timeStr = "12:00";
        public TimerControl()
        {
            InitializeComponent();
            // Bindings on this control resolve against its own Hour, Minute and TimeStr.
            this.DataContext = this;
            // With both arguments 0 both angles become 270, the same as the initial "12:00" gives,
            // since 270 + 12 × 30 = 630 wraps back to 270.
            initialDateTime();
        }
        /// <summary>
        /// 初始化时间
        /// </summary>
        private void initialDateTime(double thour = 0, double tminute = 0)
        {
            double minute = 0;
            double hour = thour;
            int secend = 0;
            minute = 270 + secend * 6;
            minute = minute > 360 ? minute - 360 : minute;

            double _minute = tminute;
            // Each minute is 6 degrees from a 270 offset, wrapped once: 30 minutes gives 450, then
            // 90.
            minute = 270 + _minute * 6;
            minute = minute > 360 ? minute - 360 : minute;
            Minute = minute;

            hour = hour > 12 ? hour - 12 : hour;
            minute = 270 + hour * 30;
            minute = minute > 360 ? minute - 360 : minute;
            // The hour needle also moves half a degree per minute: 14:30 gives 270 + 2 × 30 = 330,
            // plus 15, so 345.
            Hour = minute + _minute / 10 * 5;
        }
        /// <summary>
        /// 增加小时
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string[] str = TimeStr.Split(new string[] { ":", "：" }, StringSplitOptions.None);
            if (str.Length > 1)
            {
                double hour = Convert.ToDouble(str[0]);
                double minute = Convert.ToDouble(str[1]);
                hour++;
                // Passing 24 wraps to 1 and keeps the minutes, so 24:10 becomes 01:10; reaching
                // exactly 24 zeroes them, so 23:45 becomes 24:00.
                if (hour > 24)
                {
                    hour = 1;
                }
                if (hour == 24) minute = 0;
                TimeStr = hour.ToString("00") + ":" + minute.ToString("00");
            }
        }
        /// <summary>
        /// 减少小时
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            string[] str = TimeStr.Split(new string[] { ":", "：" }, StringSplitOptions.None);
            if (str.Length > 1)
            {
                double hour = Convert.ToDouble(str[0]);
                double minute = Convert.ToDouble(str[1]);
                hour--;
                // Going below 1 wraps to 24:00 and drops the minutes, so 01:20 becomes 24:00.
                if (hour < 1)
                {
                    hour = 24;
                    minute = 0;
                }
                TimeStr = hour.ToString("00") + ":" + minute.ToString("00");
            }
        }
    }
}
