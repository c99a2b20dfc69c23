using System.Collections.Generic;

namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 登录用户
    /// </summary>
    public static class LoginUserModel
    {
        /// <summary>
        /// 用户
        /// </summary>
        public static UserLogin.Data User;
        /// <summary>
        /// 是否登录
        /// </summary>
        public static bool IsLogin
        {
            // A login counts as present only while User is non-null. Setting User to null is what
            // logs the user out.
            get
            {
                if (User == null)
                    return false;
                return true;
            }
        }
        /// <summary>
        /// 微群列表
        /// </summary>
        public static List<TeacherInfo.Teams.DataItem> Teams;
        /// <summary>
        /// 学科列表
        /// </summary>
        public static List<TeacherInfo.Subjects.DataItem> Subjects;
    }
}
