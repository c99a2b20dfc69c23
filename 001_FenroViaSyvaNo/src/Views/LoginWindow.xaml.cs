/*
 * Login window code-behind that wires LoginWindowViewModel events and keeps the PasswordBox in
 * sync with it by hand. The Enter key and the login button both set IsLogin on the view model. On
 * success it opens MainWindow, stores it in MainWindowViewModel.Interaction so other windows can
 * use it as their Owner, and closes itself; on error it shows the message in a box. The
 * parameterless constructor also runs a background update check once the window has loaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SyvaNo.Views;
using FenroVia.SyvaNo.Controls.Windows;
using FenroVia.SyvaNo.IViewModels;
using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.ViewModels;
using FenroVia.SyvaNo.Controls;
using FenroVia.SyvaNo.DataHandler;

namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow
    {
        private LoginWindowViewModel viewModel;
        /// <summary>
        /// Unlike the parameterless constructor, this one does not hook Loaded, so it shows no
        /// version label and runs no update check.
        /// </summary>
        public LoginWindow(bool isChange)
        {
            viewModel = new LoginWindowViewModel(isChange);

            this.InitializeComponent();
            viewModel.OnLoginError += new EventHandler<StringEventArgs>(viewModel_OnLoginError);
            viewModel.OnLoginSuccess += new EventHandler(viewModel_OnLoginSuccess);
            this.KeyDown +=new KeyEventHandler(LoginWindow_KeyDown);
            this.Closed += new EventHandler(LoginWindow_Closed);
            this.DataContext = viewModel;
        }

        private void LoginWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                viewModel.IsLogin = true;
            }
        }

        public LoginWindow()
        {
            
            viewModel = new LoginWindowViewModel(false);

            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(LoginWindow_Loaded);
            viewModel.OnLoginError += new EventHandler<StringEventArgs>(viewModel_OnLoginError);
            viewModel.OnLoginSuccess += new EventHandler(viewModel_OnLoginSuccess);
            this.KeyDown += new KeyEventHandler(LoginWindow_KeyDown);
            this.Closed += new EventHandler(LoginWindow_Closed);
            this.DataContext = viewModel;
        }

        /// <summary>
        /// 窗口关闭后视图模型不再处理账户的选中与删除（那两个事件是静态的）
        /// </summary>
        private void LoginWindow_Closed(object sender, EventArgs e)
        {
            // Removes the view model's account handlers so a closed window's view model no longer
            // reacts to them.
            viewModel.RemoveAccountHandlers();
        }

        private void LoginWindow_Loaded(object sender, RoutedEventArgs e)
        {
            
            string appVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
            lblVer.Text = string.Format("Ver_{0}", appVersion);
            // The update check runs on a thread-pool thread so it does not block the UI thread;
            // any exception inside, such as a non-numeric version part or an unparsable date, is
            // swallowed by the empty catch.
            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback((obj) =>
            {
                try
                {
                    if (System.IO.File.Exists(LocationInfoModel.IniConfigFile))
                    {
                    }
                    
                    OnlineUpdateModel updateInfo = UserHandlers.Interaction.CheckUpdate();
                    if (updateInfo != null)
                    {
                        
                        // Equal version strings skip the comparison entirely.
                        if (updateInfo.version != appVersion)
                        {
                            bool isUpdate = false;

                            string[] serVers = updateInfo.version.Split('.');
                            string[] appVers = appVersion.Split('.');
                            for (int i = 0; i < serVers.Count(); i++)
                            {
                                if (appVers[i] != null)
                                {
                                    if (int.Parse(serVers[i]) == int.Parse(appVers[i]))
                                    {

                                    }
                                    else if (int.Parse(serVers[i]) > int.Parse(appVers[i]))
                                    {
                                        isUpdate = true;
                                        break;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                   
                                }
                            }
                            
                            if (isUpdate)
                            {
                                updateInfo.versionExt = "发现新版本 " + updateInfo.version;
                                // releaseDate is parsed with the current culture and shown as
                                // yyyy-MM-dd.
                                updateInfo.releaseDataExt = "发布日期： " + DateTime.Parse(updateInfo.releaseDate).ToString("yyyy-MM-dd");
                                // The dialog must be created on the UI thread; Invoke keeps the
                                // worker waiting until the modal dialog closes.
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    CheckUpdateWindow checkUpdate = new CheckUpdateWindow(updateInfo);
                                    checkUpdate.ShowDialog();
                                }));
                            }
                        }

                    }


                }
                catch { }
            }));
        }

        private void viewModel_OnLoginSuccess(object sender, EventArgs e)
        {
            MainWindow window = new MainWindow();
            window.Show();
            // Other windows read this reference to set their Owner, so it is stored right after
            // the main window is shown.
            MainWindowViewModel.Interaction.MainWindow = window;

            // The login window closes only after the main window is open.
            this.Close();
        }

        private void viewModel_OnLoginError(object sender, StringEventArgs e)
        {
            MessageBoxWindow.ShowBox(e.Data, 0, this);
        }

        /// <summary>
        /// 密码框不能绑定：视图模型的密码由此写回密码框（如选中记住密码的账户）
        /// </summary>
        private void LoginWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Setting password.Password raises PasswordChanged, which writes back to UserPassword;
            // the inequality check stops that loop, and a null password is treated as an empty
            // one.
            viewModel.PropertyChanged += (s, args) =>
            {
                if (args.PropertyName == "UserPassword" && password.Password != (viewModel.UserPassword ?? ""))
                {
                    password.Password = viewModel.UserPassword ?? "";
                }
            };
        }

        /// <summary>
        /// 密码框的密码交给视图模型
        /// </summary>
        private void password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            viewModel.UserPassword = password.Password;
        }

        /// <summary>
        /// 登录按钮，与回车键相同
        /// </summary>
        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.IsLogin = true;
        }

        /// <summary>
        /// 选中下拉列表中的账户
        /// </summary>
        private void AccountSelect_Click(object sender, RoutedEventArgs e)
        {
            ((Models.UsersModel.AccountInfo)((FrameworkElement)sender).DataContext).OnSelected();
        }

        /// <summary>
        /// 删除下拉列表中的账户
        /// </summary>
        private void AccountDelete_Click(object sender, RoutedEventArgs e)
        {
            ((Models.UsersModel.AccountInfo)((FrameworkElement)sender).DataContext).OnDelete();
        }
    }
}
