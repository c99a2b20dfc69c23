/*
 * Holds the main window's bindable state and handlers for the window's buttons and mouse events,
 * shared through one static instance that the window and other code reach via Interaction. Each
 * property setter raises PropertyChanged so bound controls refresh; MainControlState picks which
 * main-page view shows, and the loading and menu methods move it between its values. Building an
 * instance first clears temp folders from the last run and loads the default avatar. Navigation
 * clicks are passed on as events for the window to handle, and changing user replaces the shared
 * instance before raising the login event. A second class holds a message list seeded with two
 * sample entries.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using FenroVia.SyvaNo.Controls.Windows;
using FenroVia.SyvaNo.IViewModels;
using FenroVia.SyvaNo.Models;
using System.IO;
using System.ComponentModel;

namespace FenroVia.SyvaNo.ViewModels
{
    /// <summary>
    /// MainWindow视图模型
    /// </summary>
    public class MainWindowViewModel : INotifyPropertyChanged,IMainWindowViewModel
    {
        #region 单例模式

        /// <summary>
        /// Backing field for the shared instance; it stays null until Interaction is first read or
        /// CreateInteraction runs.
        /// </summary>
        private static MainWindowViewModel _Interaction;
        private static readonly object lockobj = new object();

        public static MainWindowViewModel Interaction
        {
            get 
            {
                // Double-checked lock: the outer check skips locking once an instance exists, and
                // the inner check stops a second thread that was waiting on the lock from building
                // another instance.
                if (_Interaction == null)
                {
                    lock (lockobj)
                    {
                        if (_Interaction == null)
                        {
                            _Interaction = new MainWindowViewModel();
                        }
                    }
                }
                return _Interaction;
            }
        }

        /// <summary>
        /// 重新生成交互层
        /// 上次的交互层将会被垃圾回收
        /// </summary>
        /// <returns></returns>
        public static MainWindowViewModel CreateInteraction()
        {
            // Replaces the shared instance without taking the lock; the new constructor runs the
            // temp-folder cleanup again.
            _Interaction = new MainWindowViewModel();
            return _Interaction;
        }
        #endregion

        #region 属性声明

        /// <summary>
        /// 主窗体
        /// </summary>
        public Window MainWindow;

        private string userName;

        private ImageSource userIco;

        private bool isLogin;

        /// <summary>
        /// 主页标签页指针状态
        /// 1：首页标签指向
        /// 2：菜单按键标签指向
        /// 3：加载框标签指向
        /// </summary>
        private int mainControlState = 1;

        /// <summary>
        /// Nullable so the menu bar binding can hold a third, null state besides shown and hidden.
        /// </summary>
        private bool? mainContextState = false;

        /// <summary>
        /// Setting this raises PropertyChanged even when the value is unchanged, so bindings
        /// re-evaluate on every assignment.
        /// </summary>
        public int MainControlState
        {
            set
            {
                mainControlState = value;
                this.OnPropertyChanged("MainControlState");
            }
            get
            {
                return mainControlState;
            }
        }

        private bool localViewShow;

        private bool uploadViewShow;

        private bool arrangementedViewShow;

        private bool isReLogin = false;

        #endregion

        #region 属性封装
        /// <summary>
        /// 绑定用用户名
        /// </summary>
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
                this.OnPropertyChanged("UserName");
            }
        }

        /// <summary>
        /// 绑定用户头像
        /// </summary>
        public ImageSource UserIco
        {
            get
            {
                return userIco;
            }
            set
            {
                userIco = value;
                this.OnPropertyChanged("UserIco");
            }
        }

        /// <summary>
        /// 绑定进入视图按键可见状态
        /// </summary>
        public bool IsLogin
        {
            get
            {
                return isLogin;
            }
            set
            {
                isLogin = value;
                this.OnPropertyChanged("IsLogin");
            }
        }

        /// <summary>
        /// 绑定本地视图可见状态
        /// </summary>
        public bool LocalViewShow
        {
            get
            {
                return localViewShow;
            }
            set
            {
                localViewShow = value;
                this.OnPropertyChanged("LocalViewShow");
            }
        }

        /// <summary>
        /// 绑定待上传视图可见状态
        /// </summary>
        public bool UploadViewShow
        {
            get
            {
                return uploadViewShow;
            }
            set
            {
                uploadViewShow = value;
                this.OnPropertyChanged("UploadViewShow");
            }
        }

        /// <summary>
        /// 绑定已排列视图可见状态
        /// </summary>
        public bool ArrangementedViewShow
        {
            get
            {
                return arrangementedViewShow;
            }
            set
            {
                arrangementedViewShow = value;
                this.OnPropertyChanged("ArrangementedViewShow");
            }
        }

        /// <summary>
        /// 菜单栏可见状态
        /// </summary>
        public bool? MainContextState
        {
            get
            {
                return mainContextState;
            }
            set
            {
                mainContextState = value;
                this.OnPropertyChanged("MainContextState");
            }
        }

        /// <summary>
        /// 外部调用
        /// </summary>
        public bool IsReLogin
        {
            get
            {
                return isReLogin;
            }
            // Unlike the other properties, this setter raises no PropertyChanged, so bound
            // controls do not see changes to it.
            set
            {
                isReLogin = value;
            }
        }
        #endregion

        #region 构造方法
        private MainWindowViewModel()
        {
            //清理上次运行的缓存
            try
            {
                // Only IOException is caught here and in the next block, so other failures, such
                // as access errors, escape the constructor.
                if (Directory.Exists(LocationInfoModel.TempPPtFile))
                {
                    Directory.Delete(LocationInfoModel.TempPPtFile, true);
                }
            }
            catch (IOException) { }
            // Each temp folder has its own try, so a locked file in the first does not keep the
            // second from being cleaned.
            try
            {
                if (Directory.Exists(LocationInfoModel.TempPath))
                {
                    Directory.Delete(LocationInfoModel.TempPath, true);
                }
            }
            catch (IOException) { }
            // Each subfolder gets its own try, with any exception swallowed, so one folder that
            // cannot be deleted does not stop the rest; files directly inside this path are left
            // alone.
            if (Directory.Exists(LocationInfoModel.LocationWkxPath))
            {
                string[] fileNames = Directory.GetDirectories(LocationInfoModel.LocationWkxPath);
                foreach (var directory in fileNames)
                {
                    try
                    {
                        Directory.Delete(directory, true);
                    }
                    catch { }
                }
            }

            // Set through the field, because no binding can exist yet while the constructor runs.
            userIco = GetDefaultIcon();
        }
        #endregion

        #region 交互
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies nothing; if no handler is attached the call does nothing.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region 作用于main窗口本身
        /// <summary>
        /// 主窗体拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Window_DragMove(object sender, MouseButtonEventArgs e)
        {
            // Handles both cases: the sender is the window itself, or a control inside it, whose
            // window is found through Window.GetWindow.
            Window window = sender as Window;
            if (window != null)
            {
                window.DragMove();
            }
            else
            {
                window = Window.GetWindow(sender as DependencyObject);
                if (window != null)
                    window.DragMove();
            }
        }

        /// <summary>
        /// Click counter shared by every DispatcherTimer started in Window_DoubleClick.
        /// </summary>
        private int i = 0;
        public void Window_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            Window window;
            // Each click starts its own 200 ms timer, and any timer that fires sets the counter
            // back to 0. Example: clicks at 0 ms and 150 ms bring the counter to 2 and toggle the
            // window state; the first click's timer then fires at 200 ms and resets it. A second
            // click arriving after the first timer has fired is counted as a first click again.
            var timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            timer.Tick += (sender0, e0) =>
            {
                i = 0;
                timer.Stop();
                timer = null;
            };
            timer.Start();
            // Only even counts toggle, so the first click of a pair does nothing.
            if ((++i) % 2 == 0)
            {
                window = Window.GetWindow(sender as DependencyObject);
                if (window != null)
                {
                    window.WindowState = window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
                }
            }
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Writes to the shared instance, which can differ from this one after
            // CreateInteraction has replaced it.
            Interaction.IsReLogin = false;
            Window window = Window.GetWindow(sender as DependencyObject);
            if (window != null)
            {
                window.Close();
            }
        }
        #endregion

        #region 作用于导航栏按键的命令前端绑定


        /// <summary>
        /// 更换用户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ChangeUser_Click(object sender, RoutedEventArgs e)
        {
            // A result of false cancels; any other result, including null, goes on with the
            // switch.
            var result = MessageBoxWindow.ShowBox("确定更换账号？", messageType: 1, ownerWindow: MainWindow);
            if (result == false)
                return;
            // Clears the static login data before the view state, so nothing bound still shows the
            // old user.
            LoginUserModel.User = null;
            LoginUserModel.Teams = null;
            LoginUserModel.Subjects = null;
            IsLogin = false;
            UserName = "";
            // This sets the avatar on the instance still shared at this point; the next line then
            // swaps in a fresh instance, whose constructor loads the default avatar again.
            Interaction.UserIco = GetDefaultIcon();
            MainWindowViewModel.CreateInteraction();
            // The login event is raised from this old instance, so only handlers attached to it
            // receive it.
            OnLoginButtonClick(this, new EventArgs());
        }

        /// <summary>
        /// 获取默认头像
        /// </summary>
        /// <returns></returns>
        private ImageSource GetDefaultIcon()
        {
            // Pack URI into the application's own resources; the converter turns the string into
            // an ImageSource.
            return (ImageSource)new ImageSourceConverter().ConvertFromString("pack://application:,,,/Images/Image/defaultIcon.png");
        }

        /// <summary>
        /// 里面切换首页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TabChange(object sender, RoutedEventArgs e)
        {
            // Only leaves the loading state (3) and goes back to the home tab; states 1 and 2 stay
            // as they are.
            if (MainControlState == 3)
                MainControlState = 1;
        }

        /// <summary>
        /// 把用户信息按键点击事件抛给前端
        /// </summary>
        public event EventHandler OnUserInfoButtonClick;

        /// <summary>
        /// 把修改密码按键点击事件抛给前端
        /// </summary>
        public event EventHandler OnModifyPassWordButtonClick;

        /// <summary>
        /// 把登录按键点击事件抛给前端
        /// </summary>
        public event EventHandler OnLoginButtonClick;

        /// <summary>
        /// 把关于按键点击事件抛给前端
        /// </summary>
        public event EventHandler OnAboutButtonClick;

        /// <summary>
        /// 把查看更新按键点击事件抛给前端
        /// </summary>
        public event EventHandler OnCheckUpdateButtonClick;

        /// <summary>
        /// 关于
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void About_Click(object sender, RoutedEventArgs e)
        {
            // Passes a null EventArgs, as the other click forwarders below do.
            OnAboutButtonClick(this, null);
        }

        /// <summary>
        /// 检查更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CheckUpdateButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null result is treated the same as having the latest version.
                OnlineUpdateModel updateInfo = FenroVia.SyvaNo.DataHandler.UserHandlers.Interaction.CheckUpdate();
                if (updateInfo == null)
                {
                    MessageBoxWindow.ShowBox("当前程序已经是最新版本！", messageType: 0, ownerWindow: MainWindow);
                    return;
                }
                // Compares against the entry assembly's four-part version string, so an exact
                // string match skips the part-by-part check.
                var nowVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
                if (updateInfo.version != nowVersion)
                {
                    var isReall = false;
                    var newVersion = updateInfo.version.Split('.');
                    var nowVersions = nowVersion.Split('.');
                    for (int i = 0; i < newVersion.Count(); i++)
                    {
                        if (nowVersions[i] != null)
                        {
                            if (int.Parse(newVersion[i]) == int.Parse(nowVersions[i]))
                            {
                                continue;
                            }
                            else
                            {
                                if (int.Parse(newVersion[i]) > int.Parse(nowVersions[i]))
                                    isReall = true;
                                break;
                            }
                        }
                    }
                    if (isReall)
                    {
                        updateInfo.versionExt = "发现新版本 " + updateInfo.version;
                        // DateTime.Parse throws on a date it cannot read, and that lands in the
                        // catch below as a failed update check.
                        updateInfo.releaseDataExt = "发布日期： " + DateTime.Parse(updateInfo.releaseDate).ToString("yyyy-MM-dd");
                        // Raises the event on the UI thread, with the update info as sender so
                        // handlers can read the version and date text set just above.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                             OnCheckUpdateButtonClick(updateInfo, e);
                        }));
                    }
                    else
                    {
                        MessageBoxWindow.ShowBox("当前程序已经是最新版本！", messageType: 0, ownerWindow: MainWindow);
                    }

                }
                else
                {
                    MessageBoxWindow.ShowBox("当前程序已经是最新版本！", messageType: 0, ownerWindow: MainWindow);
                }
            }
            catch (Exception)
            {
                MessageBoxWindow.ShowBox("获取在线更新信息失败！", messageType: 0, ownerWindow: MainWindow);
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Exit_Click(object sender, RoutedEventArgs e)
        {
            // Exit and Close_Click both lead to the same close path, which also clears IsReLogin.
            this.CloseButton_Click(sender, e);
        }

        /// <summary>
        /// 登录按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            OnLoginButtonClick(this, null);
        }

        /// <summary>
        /// 点击菜单栏的用户信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UserInfo_Click(object sender, RoutedEventArgs e)
        {
            OnUserInfoButtonClick(this, null);
        }

        /// <summary>
        /// 点击菜单栏的修改密码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ModifyPassWord_Click(object sender, RoutedEventArgs e)
        {
            OnModifyPassWordButtonClick(this, null);
        }

        /// <summary>
        /// 关闭按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void Close_Click(object sender, RoutedEventArgs e)
        {
            this.CloseButton_Click(sender, e);
        }
        #endregion

        #region 作用于子窗口的页面
       
        /// <summary>
        /// Holds the state that was current before loading began, so closing the loader can return
        /// to it; starts at 0.
        /// </summary>
        private int lastControlState = 0;
        /// <summary>
        /// 主页加载框设置为或关闭加载状态
        /// </summary>
        /// <param name="isShow">true为打开加载，false为关闭加载返回主页</param>
        public void SetLoadingVisbility(bool isShow)
        {
            if (isShow)
            {
                // A second request to show the loader returns early, so the saved state is not
                // overwritten with 3 and closing still returns to the real previous view.
                if (MainControlState == 3)
                {
                    return;
                }
                else
                {
                    lastControlState = MainControlState;
                    MainControlState = 3;
                }
            }
            else
            {
                // Restores without checking; if the loader was never shown, this sets the state to
                // 0, the field's initial value.
                MainControlState = lastControlState;
            }
        }


        public UniformGrid GridMenuButton { get; set; }
        /// <summary>
        /// 主页按键菜单与播放（或首页）切换
        /// </summary>
        /// <param name="isShow">true为菜单按键状态，false为播放（或首页）状态</param>
        public void SetPlayVisbility(bool isShow)
        {
            // Switches only between menu (2) and home (1); it does not touch lastControlState, so
            // a loader shown afterwards will return to whichever of these was last set.
            MainControlState = isShow ? 2 : 1;    
        }

        #endregion
    }

    /// <summary>
    /// Supplies a message list for binding; it starts with one unread and one read sample entry.
    /// </summary>
    public class MessageListViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Plain data item with no change notification, so editing an item's properties does not
        /// update bound views.
        /// </summary>
        public class MsgTest
        {
            public string Title { get; set; }
            public string Msg { get; set; }
            public bool IsRead { get; set; }
        }
        /// <summary>
        /// ObservableCollection reports adds and removes to bound lists by itself.
        /// </summary>
        private ObservableCollection<MsgTest> msglist = new ObservableCollection<MsgTest>
        {
            new MsgTest{ IsRead = false,Msg = "我是测试未读消息",Title = "系统提示"},
            new MsgTest{ IsRead = true,Msg = "我是测试已读消息",Title = "系统提示"}
        };

        public ObservableCollection<MsgTest> Msglist
        {
            get { return msglist; }
            // Replacing the list raises no PropertyChanged, so a bound view keeps showing the old
            // collection.
            set { msglist = value; }
        }

        #region 交互
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Available to raise change notifications, though no setter in this class calls it.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

    }
}
