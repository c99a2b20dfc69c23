/*
 * Backs the update-offer dialog built from an OnlineUpdateModel. Accepting writes the update
 * details and the application folder into an update.ini under the user's Documents folder, copies
 * the updater and its zip library there, starts the updater and shuts the application down.
 * Declining a forced update also shuts the application down; otherwise only the dialog closes.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using FenroVia.SyvaNo.Helpers;
using FenroVia.SyvaNo.Models;
using System.Diagnostics;

namespace FenroVia.SyvaNo.ViewModels
{
    public class CheckUpdateWindowViewModel : WindowViewModelBase
    {
        private OnlineUpdateModel updateModel;
        /// <summary>
        /// CheckUpdateWindow弹窗模型类构造函数
        /// </summary>
        public CheckUpdateWindowViewModel(OnlineUpdateModel _updateModel)
        {
            UpdateModel = _updateModel;
        }

        /// <summary>
        /// 在线更新模型
        /// </summary>
        public OnlineUpdateModel UpdateModel
        {
            get { return updateModel; }
            set
            {
                updateModel = value;
                OnPropertyChanged("UpdateModel");
            }
        }

        /// <summary>
        /// 拖动窗体
        /// </summary>
        public override void Window_DragMove(object sender, MouseButtonEventArgs e)
        {
            // Same lookup as the base class: use the window itself, otherwise the window that
            // hosts the sender element.
            var targetWindow = sender as Window;
            if (targetWindow != null)
            {
                targetWindow.DragMove();
            }
            else
            {
                targetWindow = Window.GetWindow(sender as DependencyObject);
                if (targetWindow != null)
                {
                    targetWindow.DragMove();
                }
            }
        }


        /// <summary>
        /// 开始更新
        /// </summary>
        public void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                string unpackDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenroVia Files\\WkxTmp\\UpdateExePath\\";
                // Created on first use; later updates reuse the same folder.
                if (!Directory.Exists(unpackDir)) Directory.CreateDirectory(unpackDir);
                string _pathIni = unpackDir + "update.ini";
                IniFileHelper _objIniFile = new IniFileHelper(_pathIni);
                // All keys go to the Config section; ExeRunFolderPath records the running
                // application's folder, since the updater itself runs from unpackDir.
                _objIniFile.WriteString("Config", "DownloadZipUrl", updateModel.packageFile);
                _objIniFile.WriteString("Config", "DownloadExeSetupUrl", updateModel.setupFile);
                _objIniFile.WriteString("Config", "NewVersion", updateModel.version);
                _objIniFile.WriteString("Config", "UpdateDes", updateModel.description.Trim());
                _objIniFile.WriteString("Config", "ExeRunFolderPath", baseDir);
                _objIniFile.WriteString("Config", "ReleaseDate", updateModel.releaseDate);
                // Overwrite is true, so copies left by an earlier update are replaced.
                File.Copy(Path.Combine(baseDir, "ICSharpCode.SharpZipLib.dll"), unpackDir + "ICSharpCode.SharpZipLib.dll", true);
                File.Copy(Path.Combine(baseDir, "update.exe"), unpackDir + "update.exe", true);
                Process.Start(unpackDir + "update.exe");
                // Shutdown comes after Process.Start, so the application exits only once the
                // updater has launched; any exception along the way shows its message and leaves
                // the application running.
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 取消更新
        /// </summary>
        public void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // When the update is marked as forced, cancelling exits the application rather than
            // continuing on the current version.
            if (updateModel.isForce)
            {
                Application.Current.Shutdown();
            }
            else
            {
                base.Close_Click(sender, e);
            }
        }
    }
}
