/*
 * Loads the recording tool view's XAML and supplies its full-screen button click and color-change
 * handlers.
 */
using CustomWPFColorPicker;
using System.Windows;
using System.Windows.Controls;

namespace FenroVia.SyvaNo.Views.Views
{
    /// <summary>
    /// RecordingToolView.xaml 的交互逻辑
    /// </summary>
    public partial class RecordingToolView : UserControl
    {
        public RecordingToolView()
        {
            InitializeComponent();
        }

        private void btnFull_Click(object sender, RoutedEventArgs e)
        {


        }

        private void ColorPickerControlView_OnColorChange(object sender, RoutedEventArgs e)
        {
        }
    }
}
