using System.Windows;
using FenroVia.SyvaNo.ViewModels;

namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// HowConnectPenWindow.xaml 的交互逻辑：说明如何连接智能笔
    /// </summary>
    public partial class HowConnectPenWindow : Window
    {
        public HowConnectPenWindow()
        {
            this.InitializeComponent();
            if (MainWindowViewModel.Interaction.MainWindow != null)
                this.Owner = MainWindowViewModel.Interaction.MainWindow;
        }

        /// <summary>
        /// 关闭说明
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
