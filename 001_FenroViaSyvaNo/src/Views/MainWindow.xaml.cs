using System;
using System.Windows;
using System.Windows.Input;
using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.ViewModels;
using FenroVia.SyvaNo.Views.Windows;

namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private MainWindowViewModel viewModel;

        public MainWindow()
        {
            // 先取交互层：InitializeComponent 中首页按键的 Checked 已会用到它
            viewModel = MainWindowViewModel.Interaction;
            InitializeComponent();
            viewModel.GridMenuButton = gridMenuButton;
            viewModel.OnUserInfoButtonClick += viewModel_OnUserInfoButtonClick;
            viewModel.OnModifyPassWordButtonClick += viewModel_OnModifyPassWordButtonClick;
            viewModel.OnLoginButtonClick += viewModel_OnLoginButtonClick;
            viewModel.OnAboutButtonClick += viewModel_OnAboutButtonClick;
            viewModel.OnCheckUpdateButtonClick += viewModel_OnCheckUpdateButtonClick;
            this.DataContext = viewModel;
        }

        #region 视图模型抛出的事件
        private void viewModel_OnUserInfoButtonClick(object sender, EventArgs e)
        {
            UserInfoWindow window = new UserInfoWindow();
            window.ShowDialog();
        }

        private void viewModel_OnModifyPassWordButtonClick(object sender, EventArgs e)
        {
            ModifyPassWordWindow window = new ModifyPassWordWindow();
            window.ShowDialog();
        }

        /// <summary>
        /// 登录或更换用户：登录窗体代替此窗体，登录成功时打开新的主窗体，关闭它则程序结束
        /// </summary>
        private void viewModel_OnLoginButtonClick(object sender, EventArgs e)
        {
            new LoginWindow(true).Show();
            this.Close();
        }

        private void viewModel_OnAboutButtonClick(object sender, EventArgs e)
        {
            About window = new About();
            window.ShowDialog();
        }

        /// <summary>
        /// 检查更新发现新版本，sender 为在线更新信息
        /// </summary>
        private void viewModel_OnCheckUpdateButtonClick(object sender, EventArgs e)
        {
            CheckUpdateWindow window = new CheckUpdateWindow((OnlineUpdateModel)sender);
            window.Owner = this;
            window.ShowDialog();
        }
        #endregion

        #region 转给视图模型
        private void pnlMainTop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            viewModel.Window_DoubleClick(this, e);
            viewModel.Window_DragMove(this, e);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Close_Click(this, e);
        }

        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.LoginButton_Click(sender, e);
        }

        private void ChangeUser_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ChangeUser_Click(sender, e);
        }

        private void UserInfo_Click(object sender, RoutedEventArgs e)
        {
            viewModel.UserInfo_Click(sender, e);
        }

        private void ModifyPassWord_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ModifyPassWord_Click(sender, e);
        }

        private void CheckUpdateButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.CheckUpdateButton_Click(sender, e);
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            viewModel.About_Click(sender, e);
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Exit_Click(this, e);
        }

        /// <summary>
        /// 首页按键：显示播放（首页）
        /// </summary>
        private void HomeMenu_Click(object sender, RoutedEventArgs e)
        {
            viewModel.SetPlayVisbility(false);
        }

        /// <summary>
        /// 本地、已上传、已布置按键：显示所选列表
        /// </summary>
        private void ListMenu_Click(object sender, RoutedEventArgs e)
        {
            viewModel.SetPlayVisbility(true);
        }
        #endregion
    }
}
