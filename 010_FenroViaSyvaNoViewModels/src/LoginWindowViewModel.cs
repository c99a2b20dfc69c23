/*
 * Runs the login window: it holds the user name, password and option flags bound to the view, runs
 * the login on a thread-pool thread when IsLogin turns true, and keeps a list of saved accounts.
 * The constructor defers Initial and then GetAccountList to the UI dispatcher. Initial hooks this
 * instance to the static AccountInfo events and reads host settings. GetAccountList loads the
 * encrypted account file, fills the fields from the most recent account and may start an automatic
 * login. A successful login fills LoginUserModel, rewrites the account file and raises
 * OnLoginSuccess. Each failure raises OnLoginError with a message.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Threading;
using System.Windows;
using System.Linq;

using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.Models.UsersModel;
using FenroVia.SyvaNo.Helpers;

using static FenroVia.SyvaNo.DataHandler.UserHandlers;
using FenroVia.SyvaNo.DataHandler;

using FenroVia.SyvaNo.IViewModels;

namespace FenroVia.SyvaNo.ViewModels
{
    /// <summary>
    /// 登录ViewModel
    /// </summary>
    public class LoginWindowViewModel : WindowViewModelBase, ILoginWindowViewModel
    {
        #region 登录需要的属性
        /// <summary>
        /// Backing fields for the bound properties below; each setter stores the value and then
        /// raises PropertyChanged under the property's name.
        /// </summary>
        private string userName;
        private string userPassword;
        private bool isLogin;
        private bool isAutoLogin;
        private bool isRemember;
        private bool isPopupOpen;

        /// <summary>
        /// True when the window was opened to switch user; ShowFirstAccount then fills the fields
        /// but does not log in automatically.
        /// </summary>
        public bool IsChange { get; set; } = false;
        /// <summary>
        /// 获取及设置：用户名
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set { userName = value; OnPropertyChanged("UserName"); }
        }

        /// <summary>
        /// 获取及设置：用户密码
        /// </summary>
        public string UserPassword
        {
            get { return userPassword; }
            set { userPassword = value; OnPropertyChanged("UserPassword"); }
        }

        /// <summary>
        /// 获取及设置：是否进行登录
        /// </summary>
        public bool IsLogin
        {
            get { return isLogin; }
            set
            {
                isLogin = value;
                OnPropertyChanged("IsLogin");

                // Only a true value starts a login. The worker thread writes false back through
                // this setter when it ends, which updates the view without starting another login.
                if (value)
                {
                    Login();
                }
            }
        }

        /// <summary>
        /// 获取及设置：是否自动登录
        /// </summary>
        public bool IsAutoLogin
        {
            get { return isAutoLogin; }
            set { isAutoLogin = value; OnPropertyChanged("IsAutoLogin"); }
        }


        /// <summary>
        /// 获取及设置：是否记住密码
        /// </summary>
        public bool IsRemember
        {
            get { return isRemember; }
            set { isRemember = value; OnPropertyChanged("IsRemember"); }
        }

        /// <summary>
        /// 获取及设置：是否打开下拉列表框
        /// </summary>
        public bool IsPopupOpen
        {
            get { return isPopupOpen; }
            set { isPopupOpen = value; OnPropertyChanged("IsPopupOpen"); }
        }

        /// <summary>
        /// 登录错误时发生
        /// </summary>
        public event EventHandler<StringEventArgs> OnLoginError;

        /// <summary>
        /// 登录成功时发生
        /// </summary>
        public event EventHandler OnLoginSuccess;

        /// <summary>
        /// 账户选中、删除的处理（AccountInfo的事件是静态的，窗口关闭时由RemoveAccountHandlers移除）
        /// </summary>
        private EventHandler accountSelected, accountDelete;

        /// <summary>
        /// 下拉框列表中选中{美化}
        /// </summary>
        private void Initial()
        {
            // The handlers are kept in fields rather than attached as inline lambdas, because
            // RemoveAccountHandlers must pass the same delegate instances to detach them from the
            // static events.
            accountSelected = (sender, e) =>
            {
                var a = sender as AccountInfo;
                if (a != null)
                {
                    UserName = a.UserName;
                    IsRemember = a.IsRememberPassword;
                    IsAutoLogin = a.IsAutoLogin;
                    // The stored password is copied only for accounts saved with
                    // remember-password; otherwise the password box keeps its current value.
                    if (a.IsRememberPassword)
                    {
                        UserPassword = a.Password;
                    }
                }
                IsPopupOpen = false;
            };

            accountDelete = (sender, e) =>
            {
                var item = sender as AccountInfo;
                if (item != null)
                {
                    this.AccountList.Remove(item);
                    SaveAccountLIst();
                }
                // Runs even when the sender is not an AccountInfo. If the new first entry has
                // auto-login set and IsChange is false, this starts a login.
                ShowFirstAccount();
            };
            AccountInfo.Selected += accountSelected;
            AccountInfo.Delete += accountDelete;

            // Overrides the default Host and ApiHost with the [Config] section of the ini file
            // when it exists. A missing key keeps the current value, which is passed as the
            // default.
            if (File.Exists(LocationInfoModel.IniConfigFile))
            {
                var ini = new IniFileHelper(LocationInfoModel.IniConfigFile);
                LocationInfoModel.Host = ini.ReadString("Config", "Host", LocationInfoModel.Host);
                LocationInfoModel.ApiHost = ini.ReadString("Config", "ApiHost", LocationInfoModel.ApiHost);
            }
        }

        /// <summary>
        /// 移除本实例对AccountInfo静态事件的处理，登录窗口关闭时调用
        /// </summary>
        public void RemoveAccountHandlers()
        {
            AccountInfo.Selected -= accountSelected;
            AccountInfo.Delete -= accountDelete;
        }
        #endregion

        #region 登录动作
        /// <summary>
        /// 登录动作
        /// </summary>
        private void Login()
        {
            // Trimmed before validation, so "  bob " is checked and stored as "bob".
            UserName = UserName == null ? null : UserName.Trim();

            if (!Directory.Exists(LocationInfoModel.FenroViaPath))
            {
                Directory.CreateDirectory(LocationInfoModel.FenroViaPath);
                LogBase.Debug("创建了目录" + LocationInfoModel.FenroViaPath);
            }

            // The network calls run off the UI thread. Every event is raised through
            // Dispatcher.Invoke, which waits until the UI thread has handled it before the worker
            // continues.
            ThreadPool.QueueUserWorkItem(s =>
            {
                try
                {
                    #region 登录判断
                    if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(UserPassword))
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() => { OnLoginError(this, new StringEventArgs() { Data = "用户名或密码不能为空！" }); }));
                        // Each early exit resets IsLogin so the view can start another attempt.
                        IsLogin = false;
                        return;
                    }

                    if (UserName.Contains("%"))
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() => { OnLoginError(this, new StringEventArgs() { Data = "用户名不允许包含特殊字符%，请核实！" }); }));
                        IsLogin = false;
                        return;
                    }

                    var str = Interaction.Login(UserName, UserPassword);
                    if (string.IsNullOrWhiteSpace(str))
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() => { OnLoginError(this, new StringEventArgs() { Data = "服务器超时，请稍后重试！" }); }));
                        IsLogin = false;
                        return;
                    }

                    var model = JsonHelper.JsonSerializer<Models.UserLogin.Root>(str);
                    // The login reply counts as a success only when its result field is the string
                    // "0".
                    if (model.result != "0")
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() => { OnLoginError(this, new StringEventArgs() { Data = "用户名或密码错误！" }); }));
                        IsLogin = false;
                        return;
                    }

                    str = Interaction.GetSchoolInfo(model.data.id);
                    var result = JsonHelper.JsonSerializer<JsonResultModel<List<SchoolInfoModel>>>(str);
                    // Only the first school in the reply is used. If the request fails or lists no
                    // school, schoolId keeps the value from the login reply.
                    if (result != null && result.result == "0" && result.data != null && result.data.Count > 0)
                    {
                        model.data.schoolId = result.data[0].id;
                    }

                    // Any earlier entry for the same user name is removed on the UI thread, and
                    // finished, before the fresh one is added, so each name appears once in the list.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        var lastuser = AccountList.Where(c => c.UserName == this.UserName).FirstOrDefault();
                        // When no entry matches, lastuser is null and Contains returns false, so
                        // nothing is removed.
                        if (AccountList.Contains(lastuser))
                        {
                            AccountList.Remove(lastuser);
                        }
                    }));
                    var model2 = new AccountInfo()
                    {
                        IsAutoLogin = this.IsAutoLogin,
                        IsRememberPassword = this.IsRemember,
                        UserName = this.UserName,
                        LastLoginTime = DateTime.Now,
                        Password = (IsRemember ? this.UserPassword : ""),
                        IconBytes = ImageHelper.MakeThumbnail(model.data.IconBytes, "H")
                    };
                    // AccountList is bound to the UI, so changes to it, and the save that reads it,
                    // go through the dispatcher.
                    Application.Current.Dispatcher.Invoke(new Action(() => { AccountList.Add(model2); SaveAccountLIst(); }));

                    // The user and the main window state are set before teams and subjects are
                    // fetched, so the catch block may need to undo them.
                    LoginUserModel.User = model.data;

                    MainWindowViewModel.Interaction.IsLogin = true;
                    MainWindowViewModel.Interaction.UserName = model.data.name;
                    MainWindowViewModel.Interaction.UserIco = model.data.UserIcon;

                    // Uses the school id from the school lookup when that succeeded, otherwise the
                    // one from the login reply.
                    var teams = TeacherHandlers.GetTeamsFormUserId(model.data.schoolId.ToString(), model.data.id.ToString());


                    Models.TeacherInfo.Teams.Root teams2 = JsonHelper.JsonSerializer<Models.TeacherInfo.Teams.Root>(teams);

                    var subjects = TeacherHandlers.GetSubjectsFormUserId(model.data.schoolId.ToString(), model.data.id.ToString());
                    Models.TeacherInfo.Subjects.Root subjects2 = JsonHelper.JsonSerializer<Models.TeacherInfo.Subjects.Root>(subjects);

                    LoginUserModel.Teams = teams2.data;
                    LoginUserModel.Subjects = subjects2.data;
                    // Success is raised only after user, teams and subjects are all stored in
                    // LoginUserModel.
                    Application.Current.Dispatcher.Invoke(new Action(() => OnLoginSuccess(this, null)));
                    IsLogin = false;
                    #endregion
                }
                catch (Exception)
                {
                    // Any exception in the whole sequence is reported as a network error, the
                    // login state already set above is cleared again, and IsLogin is reset.
                    if (LoginUserModel.IsLogin)
                    {
                        LoginUserModel.User = null;
                        MainWindowViewModel.Interaction.IsLogin = false;
                    }
                    Application.Current.Dispatcher.Invoke(new Action(() => { OnLoginError(this, new StringEventArgs() { Data = "网络异常，请稍后重试！" }); }));
                    IsLogin = false;
                }
            });
        }
        #endregion

        #region 账户
        private ObservableCollection<AccountInfo> accountList;

        /// <summary>
        /// 获取及设置：账户列表
        /// </summary>
        public ObservableCollection<AccountInfo> AccountList
        {
            // Created on first read, so the getter never returns null and Initial and
            // GetAccountList can use it without checks.
            get { return accountList ?? (accountList = new ObservableCollection<AccountInfo>()); }
            set { accountList = value; OnPropertyChanged("AccountList"); }
        }

        /// <summary>
        /// Resolves to App_Data\Account.info under the user's Personal folder.
        /// </summary>
        readonly string AccountPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "App_Data", "Account.info");

        /// <summary>
        /// 保存账户信息
        /// </summary>
        private void SaveAccountLIst()
        {
            // The whole list is serialized and the file is overwritten each time, so the file
            // always holds exactly the current list.
            var str = JsonHelper.JsonSerializer<ObservableCollection<AccountInfo>>(AccountList);
            if (!Directory.Exists(Path.GetDirectoryName(AccountPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(AccountPath));
            }
            // Written as Base64 text of the encrypted bytes, the form that UnprotectAccountData
            // reads back.
            File.WriteAllText(AccountPath, ProtectAccountData(str));
        }

        /// <summary>
        /// 使用当前Windows用户的数据保护对账户信息加密
        /// </summary>
        private static string ProtectAccountData(string json)
        {
            // No extra entropy is given. The CurrentUser scope means only the same Windows user
            // account can decrypt the file.
            var bytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(json), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// 解密账户信息，兼容以前保存的未加密内容
        /// </summary>
        private static string UnprotectAccountData(string content)
        {
            try
            {
                // Trim removes surrounding whitespace, such as a trailing newline, before the
                // Base64 text is decoded.
                var bytes = ProtectedData.Unprotect(Convert.FromBase64String(content.Trim()), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(bytes);
            }
            catch (FormatException)
            {
                // Content that is not Base64, such as plain JSON starting with "[", is returned
                // unchanged and parsed as-is.
                return content;
            }
            catch (CryptographicException)
            {
                // Content that decodes but cannot be decrypted for this user is also returned
                // unchanged.
                return content;
            }
        }

        /// <summary>
        /// 获取账户列表并显示第一个用户信息
        /// </summary>
        private void GetAccountList()
        {
            if (!File.Exists(AccountPath))
            {
                return;
            }
            var json = File.ReadAllText(AccountPath);
            // An empty file leaves the list and the fields as they are, and no automatic login is
            // tried.
            if (string.IsNullOrEmpty(json)) return;
            json = UnprotectAccountData(json);
            // Sorted newest first by LastLoginTime, so ShowFirstAccount picks the most recently
            // used account.
            var accounts = JsonHelper.JsonSerializer<ObservableCollection<AccountInfo>>(json).OrderByDescending(item => item.LastLoginTime).ToList();
            // Cleared before refilling so a reload does not duplicate entries.
            AccountList.Clear();
            foreach (var item in accounts)
            {
                // UserIcon is filled from GetIcon for each loaded entry before it is added to the
                // list.
                item.UserIcon = item.GetIcon();
                AccountList.Add(item);
            }
            ShowFirstAccount();

        }

        /// <summary>
        /// 显示第一个账户
        /// </summary>
        private void ShowFirstAccount()
        {
            var firstItem = AccountList.FirstOrDefault();
            // An empty list or a first entry without a user name leaves the fields unchanged, but
            // the auto-login check below still runs.
            if (firstItem != null && !string.IsNullOrEmpty(firstItem.UserName))
            {
                UserName = firstItem.UserName;
                IsRemember = firstItem.IsRememberPassword;
                IsAutoLogin = firstItem.IsAutoLogin;
                if (firstItem.IsRememberPassword)
                {
                    UserPassword = firstItem.Password;
                }
            }
            // Uses IsAutoLogin as it stands after the fields above were filled. This calls Login
            // directly, without setting IsLogin.
            if (this.IsAutoLogin&&!IsChange)
            {
                Login();
            }
        }
        #endregion

        #region 初始化
        /// <summary>
        /// 初始化Model
        /// </summary>
        /// <param name="isChangeUser">是否为切换用户</param>
        public LoginWindowViewModel(bool isChangeUser=false)
        {
            IsChange = isChangeUser;
            // The work is queued and then posted to the dispatcher, so Initial and GetAccountList
            // run on the UI thread after the constructor returns. Initial runs first, so the hosts
            // are read from the ini file before any automatic login can start.
            ThreadPool.QueueUserWorkItem((d) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Initial();
                    GetAccountList();
                }));
            });
        }
        #endregion
    }
}
