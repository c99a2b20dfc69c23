/*
 * Password-change window owned by the main window when one is registered. Because a PasswordBox
 * cannot be bound, every change in any of the three boxes copies all three passwords into the view
 * model, and the save button forwards to the view model's Save_Click.
 */
using System.Windows;
using System.Windows.Controls;
using FenroVia.SyvaNo.ViewModels;

using FenroVia.SyvaNo.Controls;
using FenroVia.SyvaNo.Controls.Windows;
using FenroVia.SyvaNo.Helpers;

namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// ModifyPassWordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyPassWordWindow : Window
    {
        

        ModifyPassWordWindowViewModel viewModel = new ModifyPassWordWindowViewModel();
        public ModifyPassWordWindow()
        {
            this.InitializeComponent();
            if (MainWindowViewModel.Interaction.MainWindow != null)
                this.Owner = MainWindowViewModel.Interaction.MainWindow;
            
            this.DataContext = viewModel;
        }

        /// <summary>
        /// 密码框不能绑定：三个密码框的密码交给视图模型
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // All three are copied on any change, so the view model always holds the current text
            // of every box whichever one changed.
            viewModel.LastPassword = txtLastPassword.Password;
            viewModel.NewPassword = txtNewPassword.Password;
            viewModel.AgainPassword = txtAgainPassword.Password;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Save_Click(sender, e);
        }
    }
}
