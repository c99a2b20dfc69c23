/*
 * IP configuration window that binds a new IpConfigViewModel and forwards its save and cancel
 * buttons to that view model's handlers.
 */
using System.Windows;
using System.Windows.Controls;
using FenroVia.SyvaNo.ViewModels;
using FenroVia.SyvaNo.Controls.Windows;
using FenroVia.SyvaNo.Helpers;

namespace FenroVia.SyvaNo.Views.Windows
{
    /// <summary>
    /// IpConfigWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IpConfigWindow : Window
    {
        public IpConfigWindow()
        {
            InitializeComponent();
            // Both click handlers cast DataContext back to IpConfigViewModel, so replacing it with
            // another type makes the buttons throw InvalidCastException.
            this.DataContext = new IpConfigViewModel();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            ((IpConfigViewModel)DataContext).Save_Click(sender, e);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ((IpConfigViewModel)DataContext).Close_Click(sender, e);
        }
    }
}
