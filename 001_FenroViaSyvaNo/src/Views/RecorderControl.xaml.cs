/*
 * Makes the showRecording toggle act as a one-shot button: checking it sets the main window view
 * model's MainContextState to true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using FenroVia.SyvaNo.ViewModels;
namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// Interaction logic for RecorderControl.xaml
    /// </summary>
    public partial class RecorderControl : UserControl
    {
        public RecorderControl()
        {
            InitializeComponent();      
        }
        private void showRecording_Checked(object sender, RoutedEventArgs e)
        {
            MainWindowViewModel.Interaction.MainContextState = true;
           
            // Unchecking at once lets the next click check it again.
            showRecording.IsChecked = false;    
    
        }
    }
}
