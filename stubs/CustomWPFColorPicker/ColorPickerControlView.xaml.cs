// Stand-in for the third-party colour picker CustomWPFColorPicker: only what the program uses
// (CurrentColor and the OnColorChange event), over a small grid of colour swatches.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CustomWPFColorPicker
{
    /// <summary>
    /// 颜色选择控件：点击色块选取颜色
    /// </summary>
    public partial class ColorPickerControlView : UserControl
    {
        /// <summary>
        /// 选取颜色后引发
        /// </summary>
        public event RoutedEventHandler OnColorChange;

        /// <summary>
        /// 当前颜色
        /// </summary>
        public SolidColorBrush CurrentColor { get; set; }

        public ColorPickerControlView()
        {
            InitializeComponent();
            CurrentColor = Brushes.Black;
        }

        /// <summary>
        /// 点击色块：取其颜色为当前颜色并通知
        /// </summary>
        private void Swatch_Click(object sender, RoutedEventArgs e)
        {
            CurrentColor = (SolidColorBrush)((Button)sender).Background;
            if (OnColorChange != null)
            {
                OnColorChange(this, new RoutedEventArgs());
            }
        }
    }
}
