/*
 * Code-behind for the update-check window: it builds a CheckUpdateWindowViewModel from the given
 * update model and forwards drag, update and cancel events to it.
 */
using System.Windows;
using FenroVia.SyvaNo.ViewModels;
using FenroVia.SyvaNo.Models;
namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// CheckUpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CheckUpdateWindow : Window
    {
        public CheckUpdateWindow(OnlineUpdateModel _updateModel)
        {
            InitializeComponent();
            // Each handler below casts DataContext back to this view model type, so putting any
            // other object in DataContext makes those handlers throw.
            DataContext = new CheckUpdateWindowViewModel(_updateModel);
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ((CheckUpdateWindowViewModel)DataContext).Window_DragMove(sender, e);
        }

        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            ((CheckUpdateWindowViewModel)DataContext).UpdateButton_Click(sender, e);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            ((CheckUpdateWindowViewModel)DataContext).CancelButton_Click(sender, e);
        }

    }
}
