/*
 * Starts the WPF application with a MainWindow and writes any exception that escapes Run to the
 * debug output instead of letting it propagate.
 */
using System;
using System.Windows;
using System.Diagnostics;

namespace CheckUpdate
{
    public static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            try
            {
                var app = new App();
                app.Run(new CheckUpdate.MainWindow());

            }
            catch (Exception ex)
            {
                Debug.Write(ex.ToString());
            }
        }
    }
}
