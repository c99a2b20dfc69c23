/*
 * Code-behind for the About window: it takes the main window as its owner when one is set and
 * passes the close click to an AboutViewModel.
 */
using System.Windows;
using FenroVia.SyvaNo.ViewModels;
namespace FenroVia.SyvaNo.Views.Windows
{
    /// <summary>
    /// About.xaml 的交互逻辑
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
            // With an owner, the dialog stays above the main window and closes when the main
            // window closes.
            if (MainWindowViewModel.Interaction.MainWindow != null) Owner = MainWindowViewModel.Interaction.MainWindow;
            this.DataContext = new AboutViewModel();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            ((AboutViewModel)DataContext).Close_Click(sender, e);
        }
    }
}
