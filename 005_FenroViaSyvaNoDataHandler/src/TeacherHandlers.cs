/*
 * Fetches a teacher's classes and subjects for one school. Both methods put schoolId and userId
 * unencoded into the request string, send it through the shared HttpHelper.Interaction with the
 * flag true, and return the reply JSON untouched.
 */
using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.Helpers;

namespace FenroVia.SyvaNo.DataHandler
{
    public static class TeacherHandlers
    {
        /// <summary>
        /// 通过用户Id和学校Id获得此用户的班级信息
        /// </summary>
        /// <param name="schoolId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static string GetTeamsFormUserId(string schoolId, string userId)
        {
            // These calls use Host, not the ApiHost used by the micro-lesson list and publish
            // calls.
            string url = LocationInfoModel.Host + "/school/team/teacher/getMyTeams";
            string jsonString = HttpHelper.Interaction.GetHtml(url, string.Format("schoolId={0}&userId={1}", schoolId, userId), true); 
            return jsonString;
        }

        /// <summary>
        /// 获取当前用户的学科列表
        /// </summary>
        /// <param name="schoolId"></param>
        /// <param name="userId"></param>
        public static string GetSubjectsFormUserId(string schoolId, string userId)
        {
            string url = LocationInfoModel.Host + "/school/team/teacher/getMySubjects";
            string jsonString = HttpHelper.Interaction.GetHtml(url, string.Format("schoolId={0}&userId={1}", schoolId, userId), true);
            return jsonString;
        }
    }
}
