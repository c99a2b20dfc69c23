/*
 * Changes the logged-in user's password. Save_Click checks that the two new entries match and are
 * not empty. It then verifies the old password by salting and hashing it and comparing the result
 * with the hash in LoginUserModel.User.password. Finally it sends the change to the server and
 * shows a message chosen by the returned result code. ResultRoot carries just that code.
 */
using System.Windows;
using FenroVia.SyvaNo.Controls.Windows;
using FenroVia.SyvaNo.DataHandler;
using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.Helpers;
namespace FenroVia.SyvaNo.ViewModels
{
    /// <summary>
    /// 解释修改密码返回数据
    /// </summary>
    public class ResultRoot
    {
        public string result { get; set; }
    }
    public class ModifyPassWordWindowViewModel : WindowViewModelBase
    {

        private string lastPassword;
        private string newPassword;
        private string againPassword;
        /// <summary>
        /// 原密码
        /// </summary>
        public string LastPassword
        {
            get { return lastPassword; }
            set { lastPassword = value; OnPropertyChanged("LastPassword"); }
        }
        /// <summary>
        /// 新密码
        /// </summary>
        public string NewPassword
        {
            get { return newPassword; }
            set { newPassword = value; OnPropertyChanged("NewPassword"); }
        }
        /// <summary>
        /// 再次输入密码
        /// </summary>
        public string AgainPassword
        {
            get { return againPassword; }
            set { againPassword = value; OnPropertyChanged("AgainPassword"); }
        }
        /// <summary>
        /// 保存修改成功的密码
        /// </summary>
        public void Save_Click(object sender, RoutedEventArgs e)
        {
            // The match check runs first, so two empty entries pass it and are then caught by the
            // emptiness check.
            if (NewPassword != AgainPassword)
            {
                MessageBoxWindow.ShowBox("输入的2次新密码不一致");
                return;
            }
            if (string.IsNullOrEmpty(NewPassword))
            {
                MessageBoxWindow.ShowBox("密码不能为空");
                return;
            }
            // The same salt suffix and arguments are used when storing the new hash after a
            // successful change, so this comparison keeps working for later changes in the same
            // session.
            string str = UserHandlers.MD5Encrypt(LastPassword + "{PASSWORD_SALT}", 32);
            if (str != LoginUserModel.User.password)
            {
                MessageBoxWindow.ShowBox("旧密码不正确");
                return;
            }
            string resultStr = UserHandlers.Interaction.ChangePassword(LoginUserModel.User.id.ToString(),NewPassword);
            // An empty or whitespace-only reply is reported as a server timeout.
            if (string.IsNullOrWhiteSpace(resultStr))
                MessageBoxWindow.ShowBox("服务器超时，请稍后重试！");
            else
            {
                ResultRoot result = JsonHelper.JsonSerializer<ResultRoot>(resultStr);
                // A reply that does not parse, or that has no result code, counts as a failure.
                if (result == null || string.IsNullOrEmpty(result.result))
                {
                    MessageBoxWindow.ShowBox("修改失败");
                    return;
                }
                switch (result.result)
                {
                    case "0":
                        MessageBoxWindow.ShowBox("修改成功");
                        // Updating the cached hash means the next old-password check in this
                        // session is made against the new password.
                        LoginUserModel.User.password = UserHandlers.MD5Encrypt(NewPassword + "{PASSWORD_SALT}", 32);
                        break;
                    // Server codes for an empty password and for a new password equal to the old
                    // one; any other non-zero code shows a generic failure.
                    case "060111":
                        MessageBoxWindow.ShowBox("密码不能为空");
                        break;
                    case "060113":
                        MessageBoxWindow.ShowBox("新密码与原密码不能相同");
                        break;
                    default:
                        MessageBoxWindow.ShowBox("修改失败");
                        break;
                }
            }
        }

    }
}
