/*
 * Handles account requests: login, looking up the user's schools, changing the password or icon,
 * and checking for an app update. The single instance, Interaction, sends every request through
 * the shared HttpHelper.Interaction. Login hashes the password locally with MD5 before sending.
 * The icon change takes two steps: the image first goes through UploadHandlers, and the returned
 * file id is then sent to the icon endpoint.
 */
using FenroVia.SyvaNo.Models;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using FenroVia.SyvaNo.Helpers;
using System.Windows;

namespace FenroVia.SyvaNo.DataHandler
{
    /// <summary>
    /// 用户相关处理类
    /// </summary>
    public class UserHandlers
    {
        HttpHelper http = HttpHelper.Interaction;
        private UserHandlers() { }

        public static readonly UserHandlers Interaction = new UserHandlers();

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="userPassword"></param>
        /// <returns></returns>
        public string Login(string userName, string userPassword)
        {
            string url = LocationInfoModel.ApiHost + "/user/login";
            // A fixed suffix is appended to the password before hashing. The result is 32
            // lowercase hex characters.
            string pw = MD5Encrypt(userPassword + "{PASSWORD_SALT}");
            string jsonString = http.GetHtml(url, string.Format("username={0}&password={1}", HttpUtility.UrlEncode(userName), HttpUtility.UrlEncode(pw)), true);
            return jsonString;
        }

        public string GetSchoolInfo(string userId)
        {
            string url = LocationInfoModel.Host + "/school/user/getMySchools";
            string jsonString = http.GetHtml(url, string.Format("userId={0}", userId),true);
            return jsonString;
        }

        public string ChangePassword(string userId, string newPassword)
        {
            string url = LocationInfoModel.Host + "/user/account/profile/changePassword";
            string jsonString = http.GetHtml(url, string.Format("userId={0}&newPassword={1}", HttpUtility.UrlEncode(userId), HttpUtility.UrlEncode(newPassword)), true);
            return jsonString;
        }

        public string ChangeIcon(string userId, string filePath)
        {
            UploadHandlers uploadHandlers = new UploadHandlers();
            var uploadResult = uploadHandlers.UploadFile(filePath);
            // Returns an empty string instead of JSON when the upload gave no reply or no file id,
            // so callers must handle both cases.
            if (uploadResult == null || string.IsNullOrEmpty(uploadResult.data))
            {
                return "";
            }

            string fileUuid = uploadResult.data;

            string url = LocationInfoModel.Host + "/user/info/icon/change";
            string jsonString = http.GetHtml(url, string.Format("userId={0}&iconUuid={1}", userId, fileUuid), true);
            return jsonString;
        }

        /// <summary>
        /// HashPasswordForStoringInConfigFile returns uppercase hex, hence the ToLower calls. With
        /// code 16, characters 8 through 23 of the 32-character hash are kept, i.e. its middle
        /// half; any other code returns all 32.
        /// </summary>
        public static string MD5Encrypt(string str, int code = 32)
        {
            if (code == 16)
            {
                return FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower().Substring(8, 16);
            }
            else
            {
                return FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower();
            }
        }

        public OnlineUpdateModel CheckUpdate()
        {
            OnlineUpdateModel oum = null;
            string url = LocationInfoModel.Host + "/public/app/release/getCurrent";
            string jsonString = http.GetHtml(url, "", true);
            StudyoJsonModel jfs = JsonHelper.JsonSerializer<StudyoJsonModel>(jsonString);
            // A result of "0" means success, and the first entry in data is taken as the current
            // release. Null is returned when the result differs or the list is empty.
            if (jfs.result == "0")
            {
                string jsonoum = JsonHelper.JsonSerializer<List<OnlineUpdateModel>>(jfs.data);
                if (jfs.data != null && jfs.data.Count > 0)
                {
                    oum = jfs.data[0];
                }
            }
            return oum;
        }
    }

    /// <summary>
    /// Holds the reply shape for CheckUpdate: a result code plus a list of releases.
    /// </summary>
    public class StudyoJsonModel
    {
        private List<OnlineUpdateModel> _data;
        public List<OnlineUpdateModel> data
        {
            get { return _data; }
            set { _data = value; }
        }
        private string _result;
        public string result
        {
            get { return _result; }
            set { _result = value; }
        }
    }

}
