/*
 * Comment-sending window for one MicroWorkModel, owned by the main window when one is registered.
 * The view model is built from the model and bound as DataContext, and the send, close and drag
 * handlers all forward to it unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using FenroVia.SyvaNo.ViewModels;
using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.Controls.Windows;

namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// SendMicroCommentView.xaml 的交互逻辑
    /// </summary>
    public partial class SendMicroCommentWindow : Window
    {
        SendMicroCommentViewModel viewModel;
        public SendMicroCommentWindow(MicroWorkModel model)
        {
            this.InitializeComponent();
            // The view model is created after InitializeComponent and before DataContext is set,
            // so bindings first see a fully built view model.
            viewModel = new SendMicroCommentViewModel(model);

            if (MainWindowViewModel.Interaction.MainWindow != null)
                this.Owner = MainWindowViewModel.Interaction.MainWindow;
            
            this.DataContext = viewModel;
        }

        #region 转发到视图模型
        private void SendCommon_Click(object sender, RoutedEventArgs e)
        {
            viewModel.SendCommon_Click(sender, e);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Close_Click(sender, e);
        }

        private void Window_DragMove(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            viewModel.Window_DragMove(sender, e);
        }
        #endregion
    }
}
