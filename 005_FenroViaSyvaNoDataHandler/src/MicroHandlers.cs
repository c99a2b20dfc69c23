/*
 * Wraps the server calls for micro lessons: listing a user's uploads, uploading a package with its
 * thumbnail, publishing lessons to classes, listing, reading and deleting publications, and saving
 * reviews. The static methods send form-encoded strings through one shared HttpHelper. They return
 * either the raw reply JSON or a bool that is true only when the reply parses and its result is
 * "0". The two upload methods are instance methods that use a client created per call. They report
 * progress and outcome by writing UploadState, UploadProgress and other flags onto the
 * WkxItemClass passed in.
 */
using FenroVia.SyvaNo.Helpers;
using FenroVia.SyvaNo.Models;
using static FenroVia.SyvaNo.Models.MicroInfo;
using System.Text;
using System.Web;

namespace FenroVia.SyvaNo.DataHandler
{
    /// <summary>
    /// 处理微课信息上传和下载
    /// </summary>
    public class MicroHandlers
    {
        /// <summary>
        /// This field is shared by every static request method here. Inside UploadMicros, a local
        /// variable of another type with the same name hides it.
        /// </summary>
        private static HttpHelper http = new HttpHelper();

        /// <summary>
        /// 获得某一用户上传的微课信息
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        public static string GetUploadMicros(string userId, string title = "", string pageSize = "", string pageNo = "")
        {
            string url = LocationInfoModel.ApiHost + "/res/micro/listByUser";
            string param = string.Format("userId={0}", userId);
            // The title is URL-encoded, while userId is inserted exactly as given.
            if (!string.IsNullOrEmpty(title)) param += "&title=" + HttpUtility.UrlEncode(title);
            // Without a pageSize, int.MaxValue (2147483647) is sent, asking for every record in
            // one page.
            if (!string.IsNullOrEmpty(pageSize)) param += "&pageSize=" + pageSize; else param += "&pageSize="+int.MaxValue;
            if (!string.IsNullOrEmpty(pageNo)) param += "&pageNumber=" + pageNo;//分页还要上传当前书页码，不然会出错

            string jsonString = http.GetHtml(url, param, true);
            return jsonString;
        }

        /// <summary>
        /// 上传微课文件
        /// </summary>
        /// <param name="item">微课文件</param>
        /// <returns></returns>
        public string UploadMicros(WkxItemClass item)
        {
            // When no one is logged in, the item is marked failed and "error" is returned without
            // any request, because the form's userId comes from the login.
            if (!LoginUserModel.IsLogin)
            {
                item.UploadState = (int)WkxItemUploadState.UploadError;
                return "error";
            }
            string url = LocationInfoModel.Host + "/termial/micro/uploadMicroCourse";
            HttpClient http = new HttpClient(url);
            item.UploadState = (int)WkxItemUploadState.Uploading;
            // Each progress event copies its value onto the item, truncated to int.
            http.UploadChange += delegate(object sender, UploadChangeEventArgs e)
            {
                item.UploadProgress = (int)e.ProgressValue;
            };
            http.AttachFile(item.FilePath, "microFile");
            http.AttachFile(item.BackImageArr, "mthumbs.png", "thumbFile");
            http.PostingData.Add("title", item.Title);
            // A length of "0" is sent as "1". The item itself is changed, so the new value stays
            // on it after the call.
            if (item.Duration == "0")
            {
                item.Duration = "1";
            }
            http.PostingData.Add("lessonLength", item.Duration);
            http.PostingData.Add("userId", LoginUserModel.User.id);
            http.Verb = HttpVerb.POST;
            // Only the exact reply text "success" counts as success. Anything else, including an
            // empty reply, marks the item failed and is returned to the caller as is.
            var result = http.GetString();
            if (result == "success")
            {
                item.UploadState = (int)WkxItemUploadState.UploadSuccess;
            }
            else
            {
                item.UploadState = (int)WkxItemUploadState.UploadError;
            }
            return result;
        }

        /// <summary>
        /// Works like UploadMicros but posts to the lesson endpoint and also sends the subject code
        /// and name. It returns nothing; the outcome is reported only through the Complete handler
        /// below.
        /// </summary>
        public void UploadMicros2(WkxItemClass item)
        {
            if (!LoginUserModel.IsLogin)
            {
                item.UploadState = (int)WkxItemUploadState.UploadError;
                return;
            }

            string url = string.Format("{0}/termial/micro/uploadMicroLesson", LocationInfoModel.Host);
            HttpUploader httpUploader = new HttpUploader();
            httpUploader.Url = url;
            if (item.Duration == "0")
            {
                item.Duration = "1";
            }
            httpUploader.DicPostData.Add("title", item.Title);
            httpUploader.DicPostData.Add("lessonLength", item.Duration);
            httpUploader.DicPostData.Add("userId", LoginUserModel.User.id);
            httpUploader.DicPostData.Add("subjectCode", item.SubjectCode);
            httpUploader.DicPostData.Add("subjectName", item.Subject);
            httpUploader.LstFileInfo.Add(new UpLoadFileInfo(item.FilePath, "microFile"));
            httpUploader.LstFileInfo.Add(new UpLoadFileInfo(item.BackImageArr, "mthumbs.png", "thumbFile"));
            // Exposes the uploader's Cancel method on the item, so the caller can stop this upload
            // later.
            item.CancelUpload = httpUploader.Cancel;
            item.UploadState = (int)WkxItemUploadState.Uploading;
            httpUploader.ReportProgress += (sender, value) =>
                {
                    item.UploadProgress = (int)value;
                };

            // On success, UploadState becomes 0 and the global HasNewUploadWkxFIles flag is set.
            // On either outcome, the item's IsUploading and IsChecket flags are cleared.
            httpUploader.Complete += (sender, isSuccess) =>
                {
                    if (isSuccess)
                    {
                        item.UploadState = 0;
                        LocationInfoModel.HasNewUploadWkxFIles = true;
                    }
                    else
                    {
                        item.UploadState = (int)WkxItemUploadState.UploadError;
                    }
                    item.IsUploading = false;
                    item.IsChecket = false;
                };

            // Both handlers are attached before Start, so no progress or completion event raised
            // by Start is missed.
            httpUploader.Start();
        }

        /// <summary>
        /// 发布微课
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool ArrangeMicros(ArrangeModel.Root model)
        {
            string url = LocationInfoModel.ApiHost + "/res/micro/publish/addByteam";

            // Both lists are sent as JSON text and then URL-encoded into the form. The dates and
            // title are encoded too; publisherId is inserted as given.
            string jMicroList = JsonHelper.JsonSerializer(model.microList);
            string jClassList = JsonHelper.JsonSerializer(model.classList);

            string postData = string.Format("publisherId={0}&startDate={1}&finishedDate={2}&title={3}&microList={4}&classList={5}",
                    model.publisherId, HttpUtility.UrlEncode(model.startDate), HttpUtility.UrlEncode(model.finishedDate),
                    HttpUtility.UrlEncode(model.title), HttpUtility.UrlEncode(jMicroList), HttpUtility.UrlEncode(jClassList));
            string jsonString = http.GetHtml(url, postData, true);
            var result = JsonHelper.JsonSerializer<JsonResultModel<string>>(jsonString);
            // Returns false when the reply fails to parse to an object or carries any result other
            // than "0". Delete, DeleteArrangedMicro and SendAReviews judge their replies the same
            // way.
            return result != null && result.result == "0";
        }

        /// <summary>
        /// 删除微课
        /// </summary>
        /// <param name="microId"></param>
        /// <param name="userId"></param>
        public static bool Delete(string microId, string userId)
        {
            string url = LocationInfoModel.ApiHost + "/res/micro/delete";
            string data = string.Format("microId={0}&userId={1}", microId, userId);
            string jsonString = http.GetHtml(url, data, true);
            var result = JsonHelper.JsonSerializer<JsonResultModel<string>>(jsonString);
            return result != null && result.result == "0";
        }

        /// <summary>
        /// 获取某一班级下发布的微课程
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="relateId"></param>
        /// <returns></returns>
        public static string GetArrangedMicros(string userId, string relateId, string pageSize = "", string pageNo = "")
        {
            string url = LocationInfoModel.ApiHost + "/res/micro/publish/listByTeam";
            string postData = string.Format("relateId={0}&userId={1}", relateId, userId);
            // Unlike GetUploadMicros, there is no default page size here; both paging fields are
            // simply omitted when empty.
            if (!string.IsNullOrEmpty(pageSize)) postData += "&pageSize=" + pageSize;
            if (!string.IsNullOrEmpty(pageNo)) postData += "&pageNumber=" + pageNo;//分页还要上传当前书页码，不然会出错
            string jsonString = http.GetHtml(url, postData, true);
            return jsonString;
        }

        /// <summary>
        /// 获取某一发布的微课详情
        /// </summary>
        /// <param name="microPublishedId"></param>
        /// <param name="relateId"></param>
        /// <returns></returns>
        public static string GetAArrangedMicro(string microPublishedId, string relateId)
        {
            string url = LocationInfoModel.ApiHost + "/res/micro/publish/detail";
            // The microPublishedId argument is sent under the key publishId.
            string postData = string.Format("relateId={0}&publishId={1}", relateId, microPublishedId);
            string jsonString = http.GetHtml(url, postData, true);
            return jsonString;
        }

        /// <summary>
        /// 删除微课发布
        /// </summary>
        /// <param name="publishId"></param>
        /// <param name="relateId"></param>
        /// <returns></returns>
        public static bool DeleteArrangedMicro(string publishId, string relateId)
        {
            string url = LocationInfoModel.ApiHost + "/res/micro/publish/delete";
            string postData = string.Format("publishId={0}&relateId={1}", publishId, relateId);
            string jsonString = http.GetHtml(url, postData, true);
            var result = JsonHelper.JsonSerializer<JsonResultModel<string>>(jsonString);
            return result != null && result.result == "0";
        }

        /// <summary>
        /// 发送评价
        /// </summary>
        /// <param name="reviews"></param>
        /// <param name="microPublishId"></param>
        /// <param name="reward"></param>
        /// <param name="sid"></param>
        /// <returns></returns>
        public static bool SendAReviews(string reviews, string microPublishId, string reward, string sid)
        {
            string url = LocationInfoModel.ApiHost + "/res/micro/saveReviews";
            // sid is URL-encoded on its own and wrapped in literal brackets, so a single id such
            // as 42 goes as studentList=[42].
            string postData = string.Format("reviews={0}&publishId={1}&reward={2}&studentList=[{3}]",
                HttpUtility.UrlEncode(reviews), HttpUtility.UrlEncode(microPublishId), HttpUtility.UrlEncode(reward), HttpUtility.UrlEncode(sid));
            string jsonString = http.GetHtml(url, postData, true);
            var result = JsonHelper.JsonSerializer<JsonResultModel<string>>(jsonString);
            return result != null && result.result == "0";
        }
    }
}
