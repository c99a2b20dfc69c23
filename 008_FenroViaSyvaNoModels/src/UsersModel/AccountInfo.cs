/*
 * Holds one remembered login account for the login window's list. Selected and Delete are static,
 * so one subscriber hears every account's selection and removal, and the sender identifies which
 * account it was. UserIcon is left out of serialization, so after loading it has to be rebuilt
 * from IconBytes with GetIcon.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Media;

namespace FenroVia.SyvaNo.Models.UsersModel
{
    /// <summary>
    /// 记住的登录账户（登录窗口下拉列表中的一项）
    /// </summary>
    public class AccountInfo
    {
        /// <summary>
        /// 账户被选中时发生，sender为该账户
        /// </summary>
        public static event EventHandler Selected;
        /// <summary>
        /// 账户被删除时发生，sender为该账户
        /// </summary>
        public static event EventHandler Delete;

        public string UserName { get; set; }
        public string Password { get; set; }
        public bool IsRememberPassword { get; set; }
        public bool IsAutoLogin { get; set; }
        public DateTime LastLoginTime { get; set; }
        public byte[] IconBytes { get; set; }
        /// <summary>
        /// 头像，不写入Json，加载后由GetIcon重建
        /// </summary>
        [IgnoreDataMember]
        public ImageSource UserIcon { get; set; }

        /// <summary>
        /// 由头像字节生成头像
        /// </summary>
        public ImageSource GetIcon()
        {
            // Builds a new image from IconBytes on each call and does not store it in UserIcon;
            // the caller assigns the result.
            return new UserLogin.Data().ToBitmapImage(IconBytes);
        }

        /// <summary>
        /// 选中该账户
        /// </summary>
        public void OnSelected()
        {
            // With no subscriber attached, selecting does nothing.
            if (Selected != null)
                Selected(this, EventArgs.Empty);
        }

        /// <summary>
        /// 删除该账户
        /// </summary>
        public void OnDelete()
        {
            if (Delete != null)
                Delete(this, EventArgs.Empty);
        }
    }
}
