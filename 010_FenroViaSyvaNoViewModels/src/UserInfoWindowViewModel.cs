/*
 * Backs the user-profile window, with fields seeded from LoginUserModel.User when the view model
 * is created. Changing the icon lets the user pick an image file and uploads it through
 * UserHandlers. When the server answers result "0", the same file is loaded into a new bitmap and
 * set on the shared user, the main window and this window's ImageIcon.
 */
using System;
using FenroVia.SyvaNo.Helpers;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using FenroVia.SyvaNo.Controls;
using Microsoft.Win32;
using FenroVia.SyvaNo.Models;
using System.Threading;
using System.IO;
using FenroVia.SyvaNo.DataHandler;
using FenroVia.SyvaNo.Models.UsersModel;
using FenroVia.SyvaNo.Controls.Windows;

namespace FenroVia.SyvaNo.ViewModels
{
    public class UserInfoWindowViewModel : WindowViewModelBase
    {
        /// <summary>
        /// 用户图片
        /// </summary>
        private ImageSource imageIcon = LoginUserModel.User.UserIcon;

        /// <summary>
        /// 用户图片
        /// </summary>
        public ImageSource ImageIcon
        {
            get { return imageIcon; }
            set { imageIcon = value; OnPropertyChanged("ImageIcon"); }
        }

        /// <summary>
        /// 姓名
        /// </summary>
        private string realName = LoginUserModel.User.name;

        /// <summary>
        /// 姓名
        /// </summary>
        public string RealName
        {
            get { return realName; }
            set { realName = value; OnPropertyChanged("RealName"); }
        }

        /// <summary>
        /// 手机号
        /// </summary>
        private string phoneNumber = LoginUserModel.User.telephone;

        /// <summary>
        /// 手机号
        /// </summary>
        public string PhoneNumber
        {
            get { return phoneNumber; }
            set { phoneNumber = value; OnPropertyChanged("PhoneNumber"); }
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void Save_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 换头像
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void ChangeIcon_Click(object sender, RoutedEventArgs e)
        {

            OpenFileDialog fileDialog = new OpenFileDialog();
            // FilterIndex is one-based, so the dialog opens on the jpg filter while All files
            // stays selectable.
            fileDialog.Filter = "jpg文件 (*.jpg)|*.jpg|jpeg文件 (*.jpeg)|*.jpeg|png文件 (*.png)|*.png|All files (*.*)|*.*";
            fileDialog.FilterIndex = 1;
            fileDialog.RestoreDirectory = true;
            if (fileDialog.ShowDialog() == true)
            {
                string filePath = fileDialog.FileName;
                // The worker at once posts the upload back to the UI dispatcher, so ChangeIcon and
                // the file read run on the UI thread.
                ThreadPool.QueueUserWorkItem(s =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        string result = UserHandlers.Interaction.ChangeIcon(LoginUserModel.User.id, filePath);
                        var model = JsonHelper.JsonSerializer<JsonResultModel<UserIconModel>>(result);
                        // Only result "0" updates the icon; any other response, or JSON that
                        // cannot be parsed, leaves everything unchanged.
                        if (model != null && model.result == "0")
                        {
                            // The icon is rebuilt from the local file rather than from the server
                            // reply, so the new icon shows the exact file the user picked.
                            LoginUserModel.User.UserIcon = LoginUserModel.User.ToBitmapImage(File.ReadAllBytes(filePath));
                            MainWindowViewModel.Interaction.UserIco = LoginUserModel.User.UserIcon;
                            this.ImageIcon = LoginUserModel.User.UserIcon;
                        }
                    }));
                });
            }

        }
    }
}
