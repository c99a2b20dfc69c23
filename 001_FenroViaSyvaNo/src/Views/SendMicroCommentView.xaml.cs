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
            viewModel = new SendMicroCommentViewModel(model);

            // Without a registered main window the dialog has no owner. With one, it stays above
            // the main window and closes with it.
            if (MainWindowViewModel.Interaction.MainWindow != null)
                this.Owner = MainWindowViewModel.Interaction.MainWindow;
            
            this.DataContext = viewModel;
        }
    }
}
