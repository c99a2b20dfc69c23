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
            // Owner is only set when the main window is registered, so this dialog stays above it
            // and closes along with it.
            if (MainWindowViewModel.Interaction.MainWindow != null)
                this.Owner = MainWindowViewModel.Interaction.MainWindow;
            
            viewModel = new ModifyWindowViewModel(wkxModel);

            this.DataContext = viewModel;
        }
    }
}
