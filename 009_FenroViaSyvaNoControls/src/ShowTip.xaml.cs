/*
 * Code-behind for a tip panel user control. It exposes two Brush dependency properties:
 * TopBackground for the title area and MainBackGround for the main area. Through these, styles,
 * bindings or code can color each region separately, and both default to Brushes.Transparent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace FenroVia.SyvaNo.Controls
{
    /// <summary>
    /// 温馨提示控件对象
    /// </summary>
    public partial class ShowTip : UserControl
    {
        /// <summary>
        /// 初始化提示控件对象
        /// </summary>
        public ShowTip()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 标题区域的背景样式
        /// </summary>
        public static readonly DependencyProperty TopBackgroundProperty =
                     DependencyProperty.Register("TopBackground", typeof(Brush), typeof(ShowTip), new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// 核心区域的背景样式
        /// </summary>
        public static readonly DependencyProperty MainBackGroundProperty =
                     DependencyProperty.Register("MainBackGround", typeof(Brush), typeof(ShowTip), new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// 获取或设置标题区域的背景样式
        /// </summary>
        public Brush TopBackground
        {
            // If nothing has been assigned, this returns the Transparent default rather than null.
            // The cast holds because the property was registered as Brush.
            get { return (Brush)GetValue(TopBackgroundProperty); }
            // SetValue stores the value under WPF precedence rules, so a local value set here
            // overrides values that come from a style.
            set { SetValue(TopBackgroundProperty, value); }
        }

        /// <summary>
        /// 获取或设置核心区域的背景样式
        /// </summary>
        public Brush MainBackGround
        {
            // The spelling MainBackGround, with a capital G, is part of the registered name, and
            // XAML attributes and bindings must match it exactly.
            get { return (Brush)GetValue(MainBackGroundProperty); }
            set { SetValue(MainBackGroundProperty, value); }
        }
    }
}
