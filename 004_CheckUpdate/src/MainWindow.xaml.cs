/*
 * Runs a self-starting updater window. On load it reads update.ini from the application's base
 * directory into an UpdateInfoModel, shows the new version and its description, and starts the
 * download without waiting for a click. A thread-pool thread streams the zip into a temporary
 * folder under the user's Documents folder and posts progress to the UI through the dispatcher.
 * ZipHelper then extracts the zip into the configured run folder, and the UI thread deletes the
 * zip, optionally launches the main executable and shuts the application down. The updateInfo
 * field is shared by every handler and is only set when update.ini exists.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

using System.IO;
using System.Windows.Threading;
using System.Threading;
using System.Diagnostics;
using CheckUpdate.Uitily;
using System.Reflection;
using CheckUpdate.Models;
using System.Net;

namespace CheckUpdate
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        //升级信息配置信息
        private UpdateInfoModel updateInfo = null;
        //存放文件下载临时目录
        string downloadSetupTmpFolder = String.Empty;
        public MainWindow()
        {
            InitializeComponent();
            //下载的文件临时存放文件夹
            downloadSetupTmpFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenroVia Files\\WkxTmp\\DownloadSetup\\";
            //如果文件不存在则创建
            if (!Directory.Exists(downloadSetupTmpFolder))
            {
                // Created up front so that the FileStream opened later by the download finds its
                // folder.
                Directory.CreateDirectory(downloadSetupTmpFolder);
            }
            // Loaded starts the whole update, so configuration is only read once the window is
            // shown.
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(MainWindow_MouseLeftButtonDown);
        }

        /// <summary>
        /// Lets the window be dragged from any point, because DragMove only works while the left
        /// button is held down.
        /// </summary>
        void MainWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            string exeVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            lblTitle.Text = "    V" + exeVersion;
            //读取配置文件
            string updateIniPath = System.AppDomain.CurrentDomain.BaseDirectory + "\\update.ini";
            // Without update.ini there is nothing to update, so the application shuts down at
            // once.
            if (File.Exists(updateIniPath))
            {
                IniFileHelper iniFileHelper = new IniFileHelper(updateIniPath);
                //初始化一个升级的信息配置对象
                updateInfo = new UpdateInfoModel();
                // NUL characters are stripped from each value. A missing key yields the ""
                // default, which is passed on to the download unchanged.
                updateInfo.DownloadZipUrl = iniFileHelper.ReadString("Config", "DownloadZipUrl", "").Replace("\0", "");
                updateInfo.DownloadExeSetupUrl = iniFileHelper.ReadString("Config", "DownloadExeSetupUrl", "").Replace("\0", "");
                updateInfo.NewVersion = iniFileHelper.ReadString("Config", "NewVersion", "").Replace("\0", "");
                updateInfo.UpdateDes = iniFileHelper.ReadString("Config", "UpdateDes", "").Trim().Replace("\0", "");
                updateInfo.ExeRunFolderPath = iniFileHelper.ReadString("Config", "ExeRunFolderPath", "").Replace("\0", "");
                updateInfo.ReleaseDate = iniFileHelper.ReadString("Config", "ReleaseDate", "").Replace("\0", "");
                // updateInfo has just been assigned, so this branch always runs.
                if (updateInfo != null)
                {
                    string str = "当前最新版本:" + updateInfo.NewVersion;
                    txtUpdateDes.Text = str + "\r\n" + updateInfo.UpdateDes;
                    // The click handler is called directly with null arguments, which it never
                    // reads, so the download begins as soon as the window loads.
                    this.btnUpdate_Click(null, null);
                }
            }
            else
            {
                Application.Current.Shutdown();
            }
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Runs on a thread-pool thread so the blocking request and reads don't freeze the
            // window. Every UI change inside goes through Dispatcher.BeginInvoke.
            ThreadPool.QueueUserWorkItem((obj) =>
            {
                Stream s = null;
                FileStream fs = null;
                try
                {
                    // The local name is the URL's last path segment, e.g. ".../update.zip" gives
                    // "update.zip" inside the temporary folder.
                    string downLoadFileName = System.IO.Path.GetFileName(updateInfo.DownloadZipUrl);
                    WebRequest request = WebRequest.Create(updateInfo.DownloadZipUrl);
                    WebResponse respone = request.GetResponse();
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        //按钮不可用
                        btnUpdate.IsEnabled = false;
                        // The bar's maximum is the response's Content-Length, which WebResponse
                        // reports as -1 when the server sends none.
                        this.barCurProcess.Maximum = respone.ContentLength;
                        this.lblMsg.Text = string.Format("当前进度：{0}b/{1}b", 0, barCurProcess.Maximum);
                    }));
                    s = respone.GetResponseStream();
                    // FileMode.Create overwrites any leftover file with the same name.
                    fs = new FileStream(downloadSetupTmpFolder + downLoadFileName, FileMode.Create);
                    int bufferSize = 1024;//1KB
                    byte[] bytes = new byte[bufferSize];
                    long progressBarValue = 0;
                    // Reads up to 1 KB at a time. A Read result of 0 marks the end of the stream
                    // and ends the loop.
                    int contentLength = s.Read(bytes, 0, bytes.Length);
                    while (contentLength > 0)
                    {
                        fs.Write(bytes, 0, contentLength);
                        progressBarValue += contentLength;
                        Trace.Write("%" + progressBarValue);
                        // BeginInvoke queues the lambda without waiting, so it reads
                        // progressBarValue when it actually runs, which can already include later
                        // chunks.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.lblMsg.Text = string.Format("当前进度：{0}b/{1}b", progressBarValue, barCurProcess.Maximum);
                            this.barCurProcess.Value = progressBarValue;
                        }));
                        contentLength = s.Read(bytes, 0, bytes.Length);
                    }
                    // Both streams are closed before extraction so the zip is complete on disk and
                    // no longer held open. The finally block closes them again, which Close
                    // tolerates.
                    s.Close();
                    fs.Close();
                    // Extraction runs on the worker thread, before the UI is told of success.
                    this.CopyUpdate(downloadSetupTmpFolder + downLoadFileName);
                    // The success message, the zip deletion, the optional launch and the shutdown
                    // all run on the UI thread after extraction has finished.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.lblMsg.Text = "已成功更新至版本：" + updateInfo.NewVersion;
                        File.Delete(downloadSetupTmpFolder + downLoadFileName);
                        // The launch depends only on the checkbox. Shutdown then ends the updater
                        // either way.
                        if (chkIsRun.IsChecked == true)
                            Process.Start("SyvaNo.exe");
                        Application.Current.Shutdown();
                    }));
                }
                catch (UriFormatException ex)
                {
                    // Any failure, including a malformed URL, is traced and shown in a message box
                    // from the worker thread. The window stays open, so the user can still cancel.
                    Trace.Write(ex.ToString());
                    MessageBox.Show(ex.ToString());
                }
                catch (Exception ex)
                {
                    Trace.Write(ex.ToString());
                    MessageBox.Show(ex.ToString());
                }
                finally
                {
                    //下载中途出错时也关闭响应流和临时文件
                    if (fs != null) fs.Close();
                    if (s != null) s.Close();
                }
            }, null);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing the only window ends the application under WPF's default shutdown mode.
            this.Close();
        }

        private void CopyUpdate(string zipFilePath)
        {
            // The zip is extracted straight into the folder configured as ExeRunFolderPath.
            // ZipHelper creates that folder if it is missing.
            string extractPath = updateInfo.ExeRunFolderPath;
            ZipHelper.UnZip(zipFilePath, extractPath);
        }

        private void lblDownLoad_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void linkDownLoad_Click(object sender, RoutedEventArgs e)
        {
            // Hands the full-installer URL to the shell, which opens it with the default handler.
            Process.Start(updateInfo.DownloadExeSetupUrl);//跳转网址
        }
    }
}
