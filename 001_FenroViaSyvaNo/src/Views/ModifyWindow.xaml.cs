/*
 * Edit window for one WkxItemClass, owned by the main window when one is registered. The view
 * model is built from the passed item and bound as DataContext. Clicks on cover images either open
 * custom image selection or set SelectImage directly, and the save and close buttons forward to
 * the view model.
 */
using System.Windows;
using System.Windows.Controls;
using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.ViewModels;

using FenroVia.SyvaNo.Controls.Windows;

namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// ModifyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyWindow : Window
    {

        private ModifyWindowViewModel viewModel;

        public ModifyWindow(WkxItemClass wkxModel)
        {
            this.InitializeComponent();
            if (MainWindowViewModel.Interaction.MainWindow != null)
                this.Owner = MainWindowViewModel.Interaction.MainWindow;
            
            viewModel = new ModifyWindowViewModel(wkxModel);

            this.DataContext = viewModel;
        }

        #region 转发到视图模型
        /// <summary>
        /// 点击封面：自定义项（Index 8）打开图片选择，其余项直接选为封面
        /// </summary>
        private void ImageItem_Click(object sender, RoutedEventArgs e)
        {
            // The sender's DataContext must be an ImageModel; any other type gives null and the
            // Index read throws.
            var item = ((FrameworkElement)sender).DataContext as ImageModel;
            if (item.Index == 8)
            {
                viewModel.CustomButton_Click(sender, e);
            }
            else
            {
                viewModel.SelectImage = item;
            }
        }

        private void SaveEdit_Click(object sender, RoutedEventArgs e)
        {
            // Saving and closing are handled entirely by the view model.
            viewModel.SaveEdit_Click(sender, e);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Close_Click(sender, e);
        }
        #endregion
    }
}
