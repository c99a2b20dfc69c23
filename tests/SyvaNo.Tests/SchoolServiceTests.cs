using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FenroVia.SyvaNo.DataHandler;
using FenroVia.SyvaNo.Helpers;
using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.Models.UsersModel;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SyvaNo.Tests
{
    /// <summary>
    /// The data handlers' calls to the school service, through the program's own HTTP helpers.
    /// </summary>
    public class SchoolServiceTests
    {
        /// <summary>
        /// Returns the login reply as a JObject; in these tests a "result" of "0" marks success and
        /// "data" carries the user's fields.
        /// </summary>
        private static JObject Login(string userName, string password)
        {
            return JObject.Parse(UserHandlers.Interaction.Login(userName, password));
        }

        [Fact]
        public void LoginAcceptsTheRightPasswordAndRefusesAWrongOne()
        {
            using (TestServer.Start())
            {
                var ok = Login("wang", "wang123");
                // The right password gives result "0" and user id 1001, while changing one
                // character of the password must give any other result.
                Assert.Equal("0", (string)ok["result"]);
                Assert.Equal("1001", (string)ok["data"]["id"]);
                Assert.NotEqual("0", (string)Login("wang", "wang124")["result"]);
            }
        }

        [Fact]
        public void TheTeachersSchoolClassesAndSubjectsAreRead()
        {
            using (TestServer.Start())
            {
                var schools = JsonHelper.JsonSerializer<JsonResultModel<List<SchoolInfoModel>>>(UserHandlers.Interaction.GetSchoolInfo("1002"));
                Assert.Equal(1, schools.data.Single().id);

                var teams = JsonHelper.JsonSerializer<TeacherInfo.Teams.Root>(TeacherHandlers.GetTeamsFormUserId("1", "1002"));
                Assert.Equal(new[] { "2002" }, teams.data.Select(t => t.id));

                var subjects = JsonHelper.JsonSerializer<TeacherInfo.Subjects.Root>(TeacherHandlers.GetSubjectsFormUserId("1", "1002"));
                Assert.Equal(new[] { "11" }, subjects.data.Select(s => s.code));
            }
        }

        /// <summary>
        /// Sends a lesson the way MicroHandlers.UploadMicros2 does (its WkxItemClass holds a WPF
        /// image, which Mono can't load), and deletes the file at once, as saving an edit does.
        /// </summary>
        private static bool Upload(string title, byte[] wkx, byte[] thumb, List<double> progress)
        {
            // The lesson goes to a temporary file because this UpLoadFileInfo takes a path,
            // whereas the thumbnail below is sent straight from bytes under the name mthumbs.png.
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, wkx);
            var uploader = new HttpUploader();
            uploader.Url = string.Format("{0}/termial/micro/uploadMicroLesson", LocationInfoModel.Host);
            uploader.DicPostData.Add("title", title);
            uploader.DicPostData.Add("lessonLength", "65000");
            uploader.DicPostData.Add("userId", "1001");
            uploader.DicPostData.Add("subjectCode", "12");
            uploader.DicPostData.Add("subjectName", "数学");
            uploader.LstFileInfo.Add(new UpLoadFileInfo(path, "microFile"));
            uploader.LstFileInfo.Add(new UpLoadFileInfo(thumb, "mthumbs.png", "thumbFile"));
            // Nullable, so a Complete that never arrives leaves it null, and the final success ==
            // true counts that as failure.
            bool? success = null;
            var done = new ManualResetEvent(false);
            uploader.ReportProgress += (sender, value) => progress.Add(value);
            uploader.Complete += (sender, isSuccess) => { success = isSuccess; done.Set(); };
            uploader.Start();
            // Deleting right after Start means the upload must not need the file on disk once
            // Start has returned.
            File.Delete(path);
            // Waits at most 20 seconds for Complete, so a stalled upload fails the test instead of
            // hanging it.
            Assert.True(done.WaitOne(20000));
            return success == true;
        }

        private static List<MicroInfo.MicroDetail> UploadedLessons()
        {
            return JsonHelper.JsonSerializer<JsonResultModel<List<MicroInfo.MicroDetail>>>(MicroHandlers.GetUploadMicros("1001")).data;
        }

        [Fact]
        public void ALessonIsUploadedListedAssignedReviewedAndDeleted()
        {
            using (TestServer.Start())
            {
                // 200000 bytes cycling through 0 to 255, so the byte-for-byte download check below
                // catches lost, repeated or reordered data.
                byte[] wkx = Enumerable.Range(0, 200000).Select(i => (byte)i).ToArray();
                var progress = new List<double>();
                Assert.True(Upload("分数的意义", wkx, new byte[] { 1, 2, 3 }, progress));
                Assert.Equal(100, progress.Last());

                // Given a search string that begins the uploaded title, the listing must return
                // exactly this one lesson.
                var lesson = JsonHelper.JsonSerializer<JsonResultModel<List<MicroInfo.MicroDetail>>>(MicroHandlers.GetUploadMicros("1001", "分数")).data.Single();
                Assert.Equal("65000", lesson.lessonLength);
                Assert.Equal(wkx, HttpHelper.Interaction.GetStream(lesson.httpUrl).ToArray());

                // Assigns the uploaded lesson, by its uuid, to class 2001 for the given dates.
                var arrange = new MicroInfo.ArrangeModel.Root
                {
                    publisherId = 1001,
                    title = "预习",
                    startDate = "2026-12-14 08:00:00",
                    finishedDate = "2026-12-20 08:00:00",
                    classList = new List<MicroInfo.ArrangeModel.ClassListItem> { new MicroInfo.ArrangeModel.ClassListItem { relateId = "2001", relateName = "三年级一班", relateType = "1" } },
                    microList = new List<MicroInfo.ArrangeModel.MicroListItem> { new MicroInfo.ArrangeModel.MicroListItem { id = lesson.uuid, title = lesson.title } }
                };
                Assert.True(MicroHandlers.ArrangeMicros(arrange));
                // While the lesson is assigned, deleting it must fail; it succeeds only once the
                // assignment has been removed further down.
                Assert.False(MicroHandlers.Delete(lesson.uuid, "1001"));

                // The assignment is read back for user 1001 and class 2001, and its realMicroList
                // must hold only the uploaded lesson.
                var published = JsonHelper.JsonSerializer<JsonResultModel<List<MicroInfo.ArrangeManage.DataItem>>>(MicroHandlers.GetArrangedMicros("1001", "2001")).data.Single();
                Assert.Equal(lesson.uuid, published.realMicroList.Single().id);

                var detail = JsonHelper.JsonSerializer<JsonResultModel<MicroInfo.DetailMicro.Root>>(MicroHandlers.GetAArrangedMicro(published.publishMicroLessonId, "2001")).data;
                // The first student record receives the review, and the detail is then fetched
                // again to see the review stored against that student.
                var student = detail.recordList.First();
                Assert.True(MicroHandlers.SendAReviews("很好", published.publishMicroLessonId, "3", student.userId));
                detail = JsonHelper.JsonSerializer<JsonResultModel<MicroInfo.DetailMicro.Root>>(MicroHandlers.GetAArrangedMicro(published.publishMicroLessonId, "2001")).data;
                Assert.Equal("很好", detail.recordList.Single(r => r.userId == student.userId).reviews);

                // Order matters: the assignment goes first, then the lesson, after which the user
                // has no uploaded lessons left.
                Assert.True(MicroHandlers.DeleteArrangedMicro(published.publishMicroLessonId, "2001"));
                Assert.True(MicroHandlers.Delete(lesson.uuid, "1001"));
                Assert.Empty(UploadedLessons());
            }
        }

        [Fact]
        public void AnEditedLessonReplacesTheUploadedOne()
        {
            using (TestServer.Start())
            {
                Assert.True(Upload("分数的意义", new byte[] { 4, 5, 6 }, new byte[] { 1, 2, 3 }, new List<double>()));

                // As ModifyWindowViewModel.SaveEdit_Click saves an edit: the server copy goes, then
                // the edited lesson is uploaded.
                Assert.True(MicroHandlers.Delete(UploadedLessons().Single().uuid, "1001"));
                // The second upload differs in title, file and thumbnail, so the checks below can
                // tell which lesson the server kept.
                Assert.True(Upload("分数的初步认识", new byte[] { 10, 11, 12 }, new byte[] { 7, 8, 9 }, new List<double>()));

                // Single proves that the deleted copy is gone and only the edited lesson is
                // listed; its thumbnail download must match the new thumbnail bytes.
                var lesson = UploadedLessons().Single();
                Assert.Equal("分数的初步认识", lesson.title);
                Assert.Equal(new byte[] { 7, 8, 9 }, HttpHelper.Interaction.GetStream(lesson.thumbUrl).ToArray());
            }
        }

        [Fact]
        public void AChangedPasswordIsTheOneTheNextLoginNeeds()
        {
            using (TestServer.Start())
            {
                // After a successful change, the old password must be refused and the new one
                // accepted.
                var result = JObject.Parse(UserHandlers.Interaction.ChangePassword("1001", "neu456"));
                Assert.Equal("0", (string)result["result"]);
                Assert.NotEqual("0", (string)Login("wang", "wang123")["result"]);
                Assert.Equal("0", (string)Login("wang", "neu456")["result"]);
            }
        }

        [Fact]
        public void AChangedIconComesBackWithTheLogin()
        {
            using (TestServer.Start())
            {
                string picture = Path.GetTempFileName();
                File.WriteAllBytes(picture, new byte[] { 137, 80, 78, 71, 9, 8, 7 });
                // The picture file's bytes are sent with ChangeIcon, and the next login must carry
                // the same bytes Base64-encoded in data.icon.
                var result = JsonHelper.JsonSerializer<JsonResultModel<UserIconModel>>(UserHandlers.Interaction.ChangeIcon("1001", picture));
                Assert.Equal("0", result.result);
                Assert.Equal(File.ReadAllBytes(picture), Convert.FromBase64String((string)Login("wang", "wang123")["data"]["icon"]));
            }
        }
    }
}
