/*
 * User-info window owned by the main window when one is registered. It binds a new
 * UserInfoWindowViewModel and forwards the change-icon click to it.
 */
using System.Windows;
using System.Windows.Controls;
using FenroVia.SyvaNo.ViewModels;

namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// UserInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UserInfoWindow : Window
    {
        UserInfoWindowViewModel viewModel = new UserInfoWindowViewModel();
        public UserInfoWindow()
        {
            this.InitializeComponent();
            if (MainWindowViewModel.Interaction.MainWindow != null)
                this.Owner = MainWindowViewModel.Interaction.MainWindow;
            this.DataContext = viewModel;
        }

        private void ChangeIcon_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ChangeIcon_Click(sender, e);
        }

       
    }
}
