/*
 * Command that can always run and opens the IP configuration window as a modal dialog.
 */
using System;
using System.Windows.Input;
using FenroVia.SyvaNo.Views.Windows;

namespace FenroVia.SyvaNo.Views.Common
{
    public class IpConfigCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
           IpConfigWindow win = new IpConfigWindow();
            // ShowDialog blocks, so Execute returns only after the dialog closes.
            win.ShowDialog();
        }
    }
}
