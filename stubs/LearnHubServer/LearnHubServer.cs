// Stand-in for the school's web service (learnhub.example), which can't be had.
// It serves the paths the client (005 DataHandler) calls, with the form fields it sends and the JSON
// replies its models read (result "0" = success), keeping its state in memory for the run. The
// users, schools, classes and the current release come from data.json beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;

namespace LearnHub
{
    /// <summary>
    /// Stand-in for the school's web service on HttpListener, bound to http://127.0.0.1:port/.
    /// </summary>
    public class LearnHubServer : IDisposable
    {
        /// <summary>
        /// The salt text the client appends before hashing (UserHandlers.Login), kept as it is there.
        /// </summary>
        private const string Salt = "{PASSWORD_SALT}";

        private readonly HttpListener listener = new HttpListener();
        private readonly object sync = new object();
        private readonly DataFile data;
        /// <summary>
        /// Files served by GET: url path -> bytes.
        /// </summary>
        private readonly Dictionary<string, byte[]> downloads = new Dictionary<string, byte[]>();
        /// <summary>
        /// Uploaded files: uuid -> url path.
        /// </summary>
        private readonly Dictionary<string, string> uploads = new Dictionary<string, string>();
        private readonly List<Lesson> lessons = new List<Lesson>();
        private readonly List<Publication> publications = new List<Publication>();
        private int nextId = 1;

        /// <summary>
        /// Server on the given port with data.json beside this assembly.
        /// </summary>
        public LearnHubServer(int port)
            : this(port, Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "data.json"))
        {
        }

        /// <summary>
        /// Server on the given port with the given data file.
        /// </summary>
        public LearnHubServer(int port, string dataFile)
        {
            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
            data = JsonConvert.DeserializeObject<DataFile>(File.ReadAllText(dataFile));
            if (data.release != null)
            {
                // The update package is a plain zip (no comment, so the updater unpacks it without
                // password); the setup file is a note, there being no installer to hand out.
                string package = "/release/SyvaNo-" + data.release.version + ".zip";
                using (var stream = new MemoryStream())
                {
                    using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                    using (var writer = new StreamWriter(zip.CreateEntry("version.txt").Open()))
                    {
                        writer.Write(data.release.version);
                    }
                    downloads[package] = stream.ToArray();
                }
                string setup = "/release/SyvaNo-" + data.release.version + "-setup.txt";
                downloads[setup] = Encoding.UTF8.GetBytes("SyvaNo " + data.release.version + " setup (stand-in: the real installer is not served here)");
                data.release.packageFile = BaseUrl + package;
                data.release.setupFile = BaseUrl + setup;
            }
        }

        /// <summary>
        /// http://127.0.0.1:port (no trailing slash), the value for LocationInfoModel.Host and ApiHost.
        /// </summary>
        public string BaseUrl { get; private set; }

        /// <summary>
        /// Starts listening; requests are served on pool threads.
        /// </summary>
        public void Start()
        {
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening.
        /// </summary>
        public void Stop()
        {
            if (listener.IsListening)
            {
                listener.Close();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(c => Handle((HttpListenerContext)c), context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                var form = ReadForm(context.Request);
                int status = 200;
                string type = "application/json; charset=utf-8";
                byte[] body;
                lock (sync)
                {
                    if (downloads.TryGetValue(path, out body))
                    {
                        type = "application/octet-stream";
                    }
                    else
                    {
                        string text = Dispatch(path, form, ref status);
                        if (text == null)
                        {
                            status = 404;
                            text = "not found";
                        }
                        if (!text.StartsWith("{"))
                        {
                            type = "text/plain; charset=utf-8";
                        }
                        body = Encoding.UTF8.GetBytes(text);
                    }
                }
                response.StatusCode = status;
                response.ContentType = type;
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception ex)
            {
                response.StatusCode = 500;
                byte[] body = Encoding.UTF8.GetBytes(ex.Message);
                response.OutputStream.Write(body, 0, body.Length);
            }
            finally
            {
                response.Close();
            }
        }

        /// <summary>
        /// Routes a path to its reply; null for an unknown path.
        /// </summary>
        private string Dispatch(string path, Form f, ref int status)
        {
            switch (path)
            {
                case "/user/login": return Login(f);
                case "/school/user/getMySchools": return GetMySchools(f);
                case "/school/team/teacher/getMyTeams": return GetMyTeams(f);
                case "/school/team/teacher/getMySubjects": return GetMySubjects(f);
                case "/user/account/profile/changePassword": return ChangePassword(f);
                case "/file/common/file/upload": return UploadFile(f);
                case "/user/info/icon/change": return ChangeIcon(f);
                case "/public/app/release/getCurrent": return Ok(data.release == null ? new Release[0] : new[] { data.release });
                case "/termial/micro/uploadMicroLesson":
                case "/termial/micro/uploadMicroCourse":
                    string result = UploadLesson(f);
                    status = result == "success" ? 200 : 400;
                    return result;
                case "/res/micro/listByUser": return ListByUser(f);
                case "/res/micro/delete": return DeleteLesson(f);
                case "/res/micro/publish/addByteam": return Publish(f);
                case "/res/micro/publish/listByTeam": return ListByTeam(f);
                case "/res/micro/publish/detail": return PublishDetail(f);
                case "/res/micro/publish/delete": return DeletePublish(f);
                case "/res/micro/saveReviews": return SaveReviews(f);
                default: return null;
            }
        }

        #region 用户
        private string Login(Form f)
        {
            var user = data.users.FirstOrDefault(u => u.userName == f["username"]);
            if (user == null || Md5(user.password + Salt) != f["password"])
            {
                return Fail("1", "用户名或密码错误");
            }
            return Ok(new
            {
                id = user.id,
                name = user.name,
                userName = user.userName,
                telephone = user.telephone,
                password = Md5(user.password + Salt),
                schoolId = user.schoolId,
                icon = user.IconBytes == null ? "" : Convert.ToBase64String(user.IconBytes)
            });
        }

        private string GetMySchools(Form f)
        {
            var user = FindUser(f["userId"]);
            if (user == null)
            {
                return Fail("1", "用户不存在");
            }
            return Ok(data.schools.Where(s => s.id == user.schoolId).ToList());
        }

        private string GetMyTeams(Form f)
        {
            return Ok(data.teams.Where(t => t.schoolId.ToString() == f["schoolId"] && t.teacherIds.Contains(f["userId"]))
                .Select(t => new { id = t.id, name = t.name }).ToList());
        }

        private string GetMySubjects(Form f)
        {
            var user = FindUser(f["userId"]);
            if (user == null)
            {
                return Fail("1", "用户不存在");
            }
            return Ok(user.subjects);
        }

        private string ChangePassword(Form f)
        {
            var user = FindUser(f["userId"]);
            if (user == null)
            {
                return Fail("1", "用户不存在");
            }
            if (string.IsNullOrEmpty(f["newPassword"]))
            {
                return Fail("060111", "密码不能为空");
            }
            if (f["newPassword"] == user.password)
            {
                return Fail("060113", "新密码与原密码不能相同");
            }
            user.password = f["newPassword"];
            return Ok(null);
        }

        private string UploadFile(Form f)
        {
            var file = f.Files.Values.FirstOrDefault();
            if (file == null)
            {
                return Fail("1", "没有文件");
            }
            return Ok(Store(file));
        }

        private string ChangeIcon(Form f)
        {
            var user = FindUser(f["userId"]);
            string iconPath;
            if (user == null || f["iconUuid"] == null || !uploads.TryGetValue(f["iconUuid"], out iconPath))
            {
                return Fail("1", "用户或文件不存在");
            }
            user.IconBytes = downloads[iconPath];
            return Ok(new { userId = user.id, iconUuid = f["iconUuid"] });
        }
        #endregion

        #region 微课
        /// <summary>
        /// Keeps an uploaded lesson: the reply is the plain text "success" (what UploadMicros compares
        /// with), or "error" with status 400.
        /// </summary>
        private string UploadLesson(Form f)
        {
            var user = FindUser(f["userId"]);
            FilePart micro, thumb;
            if (user == null || !f.Files.TryGetValue("microFile", out micro))
            {
                return "error";
            }
            string now = Now();
            string uuid = Store(micro);
            var lesson = new Lesson
            {
                id = nextId++,
                createDate = now,
                modifyDate = now,
                title = f["title"],
                description = "",
                uuid = uuid,
                type = "micro",
                userId = int.Parse(user.id),
                entityId = uuid,
                playLength = f["lessonLength"],
                lessonLength = f["lessonLength"],
                subjectName = f["subjectName"],
                subjectCode = f["subjectCode"],
                md5 = Md5(micro.Bytes),
                httpUrl = BaseUrl + uploads[uuid],
                thumbUrl = f.Files.TryGetValue("thumbFile", out thumb) ? BaseUrl + uploads[Store(thumb)] : "",
                name = micro.FileName,
                serverName = Path.GetFileName(uploads[uuid])
            };
            lessons.Add(lesson);
            return "success";
        }

        private string ListByUser(Form f)
        {
            var list = lessons.Where(l => l.userId.ToString() == f["userId"] && (string.IsNullOrEmpty(f["title"]) || l.title.Contains(f["title"])));
            return Ok(Page(list.Reverse(), f));
        }

        /// <summary>
        /// Deletes a lesson (microId = its uuid or id), refused while any publication holds it.
        /// </summary>
        private string DeleteLesson(Form f)
        {
            var lesson = FindLesson(f["microId"]);
            if (lesson == null || lesson.userId.ToString() != f["userId"])
            {
                return Fail("1", "微课不存在");
            }
            if (publications.Any(p => p.micros.Contains(lesson)))
            {
                return Fail("2", "微课已布置，不允许删除！");
            }
            lessons.Remove(lesson);
            return Ok(null);
        }
        #endregion

        #region 发布
        /// <summary>
        /// Publishes lessons to classes: one record per student of each class.
        /// </summary>
        private string Publish(Form f)
        {
            var publisher = FindUser(f["publisherId"]);
            var micros = JsonConvert.DeserializeObject<List<MicroListItem>>(f["microList"] ?? "[]").Select(m => FindLesson(m.id)).ToList();
            var classes = JsonConvert.DeserializeObject<List<ClassListItem>>(f["classList"] ?? "[]");
            if (publisher == null || micros.Count == 0 || micros.Contains(null) || classes.Count == 0 || classes.Any(c => FindTeam(c.relateId) == null))
            {
                return Fail("1", "发布人、微课或班级不存在");
            }
            string now = Now();
            var publication = new Publication
            {
                id = nextId++,
                createDate = now,
                title = f["title"],
                startDate = f["startDate"],
                finishedDate = f["finishedDate"],
                publisherId = int.Parse(publisher.id),
                publisherName = publisher.name,
                micros = micros
            };
            foreach (var c in classes)
            {
                var team = FindTeam(c.relateId);
                publication.classes.Add(new PublishedClass
                {
                    relateId = team.id,
                    relateName = team.name,
                    relateType = c.relateType,
                    records = team.students.Select(s => new Record
                    {
                        id = (nextId++).ToString(),
                        createDate = now,
                        modifyDate = now,
                        publishedMicroId = publication.id.ToString(),
                        reviews = "",
                        reward = "0",
                        finishedFlag = s.finishedFlag ?? "2",
                        userId = s.id,
                        userName = s.name,
                        finishedDate = s.finishedFlag == "1" ? now : "",
                        studentNumber = s.studentNumber
                    }).ToList()
                });
            }
            publications.Add(publication);
            return Ok(publication.id.ToString());
        }

        private string ListByTeam(Form f)
        {
            var list = from p in publications
                       from c in p.classes
                       where c.relateId == f["relateId"]
                       select new
                       {
                           id = p.id,
                           createDate = p.createDate,
                           modifyDate = p.createDate,
                           relateId = c.relateId,
                           publishMicroLessonId = p.id.ToString(),
                           relateName = c.relateName,
                           title = p.title,
                           startDate = p.startDate,
                           finishedDate = p.finishedDate,
                           publisherId = p.publisherId,
                           publisherName = p.publisherName,
                           realMicroList = p.micros.Select(m => new { id = m.uuid, title = m.title, thumbUrl = m.thumbUrl, subjectName = m.subjectName, lessonLength = m.lessonLength }),
                           relateType = c.relateType,
                           finishedCount = c.records.Count(r => r.finishedFlag == "1").ToString(),
                           unFinishedCount = c.records.Count(r => r.finishedFlag == "2").ToString()
                       };
            return Ok(Page(list.Reverse(), f));
        }

        /// <summary>
        /// The completion report of one class: finishedFlag "1" done, "2" not done, else partly done.
        /// </summary>
        private string PublishDetail(Form f)
        {
            var c = FindPublishedClass(f["publishId"], f["relateId"]);
            if (c == null)
            {
                return Fail("1", "发布不存在");
            }
            return Ok(new
            {
                finishedCount = c.records.Count(r => r.finishedFlag == "1"),
                partFinishedCount = c.records.Count(r => r.finishedFlag != "1" && r.finishedFlag != "2"),
                unFinishedCount = c.records.Count(r => r.finishedFlag == "2"),
                recordList = c.records
            });
        }

        /// <summary>
        /// Takes one class off a publication; the publication goes when no class is left.
        /// </summary>
        private string DeletePublish(Form f)
        {
            var c = FindPublishedClass(f["publishId"], f["relateId"]);
            if (c == null)
            {
                return Fail("1", "发布不存在");
            }
            var publication = publications.First(p => p.classes.Contains(c));
            publication.classes.Remove(c);
            if (publication.classes.Count == 0)
            {
                publications.Remove(publication);
            }
            return Ok(null);
        }

        /// <summary>
        /// Stores the review and reward on the records of the listed students (studentList=[id,...]).
        /// </summary>
        private string SaveReviews(Form f)
        {
            var ids = (f["studentList"] ?? "").Trim('[', ']').Split(',').Select(s => s.Trim().Trim('"')).ToList();
            var records = publications.Where(p => p.id.ToString() == f["publishId"])
                .SelectMany(p => p.classes).SelectMany(c => c.records).Where(r => ids.Contains(r.userId)).ToList();
            if (records.Count == 0)
            {
                return Fail("1", "学习记录不存在");
            }
            foreach (var r in records)
            {
                r.reviews = f["reviews"];
                r.reward = f["reward"];
                r.modifyDate = Now();
            }
            return Ok(null);
        }
        #endregion

        #region 辅助
        private User FindUser(string id)
        {
            return data.users.FirstOrDefault(u => u.id == id);
        }

        private Team FindTeam(string id)
        {
            return data.teams.FirstOrDefault(t => t.id == id);
        }

        private Lesson FindLesson(string id)
        {
            return lessons.FirstOrDefault(l => l.uuid == id || l.id.ToString() == id);
        }

        private PublishedClass FindPublishedClass(string publishId, string relateId)
        {
            return publications.Where(p => p.id.ToString() == publishId).SelectMany(p => p.classes).FirstOrDefault(c => c.relateId == relateId);
        }

        /// <summary>
        /// Keeps an uploaded file, served at /files/uuid.ext; returns its uuid.
        /// </summary>
        private string Store(FilePart file)
        {
            string uuid = Guid.NewGuid().ToString();
            string path = "/files/" + uuid + Path.GetExtension(file.FileName);
            downloads[path] = file.Bytes;
            uploads[uuid] = path;
            return uuid;
        }

        /// <summary>
        /// One page of items when pageSize is given (pageNumber from 1), else all.
        /// </summary>
        private static List<T> Page<T>(IEnumerable<T> items, Form f)
        {
            int size, number;
            if (!int.TryParse(f["pageSize"], out size) || size <= 0)
            {
                return items.ToList();
            }
            if (!int.TryParse(f["pageNumber"], out number) || number < 1)
            {
                number = 1;
            }
            return items.Skip((int)Math.Min(int.MaxValue, (long)(number - 1) * size)).Take(size).ToList();
        }

        private static string Ok(object data)
        {
            return JsonConvert.SerializeObject(new { result = "0", data = data });
        }

        private static string Fail(string code, string msg)
        {
            return JsonConvert.SerializeObject(new { result = code, msg = msg, data = (object)null });
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        private static string Md5(string text)
        {
            return Md5(Encoding.UTF8.GetBytes(text));
        }

        private static string Md5(byte[] bytes)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(bytes).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Reads a url-encoded or multipart/form-data body.
        /// </summary>
        private static Form ReadForm(HttpListenerRequest request)
        {
            var form = new Form();
            byte[] body;
            using (var stream = new MemoryStream())
            {
                request.InputStream.CopyTo(stream);
                body = stream.ToArray();
            }
            string contentType = request.ContentType ?? "";
            if (!contentType.StartsWith("multipart/form-data"))
            {
                foreach (string pair in Encoding.UTF8.GetString(body).Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0)
                    {
                        form.Fields[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
                    }
                }
                return form;
            }
            string boundary = contentType.Substring(contentType.IndexOf("boundary=") + 9).Split(';')[0].Trim('"');
            byte[] buffer = Encoding.ASCII.GetBytes("\r\n").Concat(body).ToArray();
            byte[] separator = Encoding.ASCII.GetBytes("\r\n--" + boundary);
            byte[] headEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            int start = IndexOf(buffer, separator, 0);
            while (start >= 0 && start + separator.Length + 2 <= buffer.Length && buffer[start + separator.Length] != '-')
            {
                int head = start + separator.Length + 2;
                int content = IndexOf(buffer, headEnd, head);
                int next = content < 0 ? -1 : IndexOf(buffer, separator, content + 4);
                if (next < 0)
                {
                    break;
                }
                string headers = Encoding.UTF8.GetString(buffer, head, content - head);
                byte[] bytes = new byte[next - content - 4];
                Buffer.BlockCopy(buffer, content + 4, bytes, 0, bytes.Length);
                var name = Regex.Match(headers, "\\bname=\"([^\"]*)\"");
                var fileName = Regex.Match(headers, "\\bfilename=\"([^\"]*)\"");
                if (fileName.Success)
                {
                    form.Files[name.Groups[1].Value] = new FilePart { FileName = fileName.Groups[1].Value, Bytes = bytes };
                }
                else
                {
                    form.Fields[name.Groups[1].Value] = Encoding.UTF8.GetString(bytes);
                }
                start = next;
            }
            return form;
        }

        private static int IndexOf(byte[] buffer, byte[] pattern, int from)
        {
            for (int i = from; i <= buffer.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && buffer[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion
    }

    #region 请求与状态
    /// <summary>
    /// The fields and files of one request; a missing field reads as null.
    /// </summary>
    internal class Form
    {
        public Dictionary<string, string> Fields = new Dictionary<string, string>();
        public Dictionary<string, FilePart> Files = new Dictionary<string, FilePart>();

        public string this[string key]
        {
            get
            {
                string value;
                return Fields.TryGetValue(key, out value) ? value : null;
            }
        }
    }

    internal class FilePart
    {
        public string FileName { get; set; }
        public byte[] Bytes { get; set; }
    }

    /// <summary>
    /// data.json: the test data loaded at start.
    /// </summary>
    internal class DataFile
    {
        public List<User> users { get; set; }
        public List<School> schools { get; set; }
        public List<Team> teams { get; set; }
        public Release release { get; set; }
    }

    internal class User
    {
        public string id { get; set; }
        public string name { get; set; }
        public string userName { get; set; }
        /// <summary>
        /// The plain password; login compares the client's hash of it.
        /// </summary>
        public string password { get; set; }
        public string telephone { get; set; }
        public int schoolId { get; set; }
        public List<Subject> subjects { get; set; }
        [JsonIgnore]
        public byte[] IconBytes { get; set; }
    }

    internal class Subject
    {
        public string name { get; set; }
        public string code { get; set; }
        public int teamId { get; set; }
    }

    internal class School
    {
        public int id { get; set; }
        public string name { get; set; }
        public string badgeUrl { get; set; }
        public string province { get; set; }
        public string city { get; set; }
        public string regionCode { get; set; }
    }

    internal class Team
    {
        public string id { get; set; }
        public string name { get; set; }
        public int schoolId { get; set; }
        public List<string> teacherIds { get; set; }
        public List<Student> students { get; set; }
    }

    internal class Student
    {
        public string id { get; set; }
        public string name { get; set; }
        public string studentNumber { get; set; }
        /// <summary>
        /// How far the student gets with what is published (there is no student app here):
        /// "1" done, "2" not done, anything else partly done (as the class report reads it).
        /// </summary>
        public string finishedFlag { get; set; }
    }

    internal class Release
    {
        public string version { get; set; }
        public string versionExt { get; set; }
        public string releaseDate { get; set; }
        public string releaseDataExt { get; set; }
        public string packageFile { get; set; }
        public string setupFile { get; set; }
        public string description { get; set; }
        public bool isForce { get; set; }
    }

    internal class Lesson
    {
        public int id { get; set; }
        public string createDate { get; set; }
        public string modifyDate { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string uuid { get; set; }
        public string type { get; set; }
        public int userId { get; set; }
        public int appId { get; set; }
        public string entityId { get; set; }
        public string playLength { get; set; }
        public string lessonLength { get; set; }
        public string subjectName { get; set; }
        public string subjectCode { get; set; }
        public string md5 { get; set; }
        public string httpUrl { get; set; }
        public string thumbUrl { get; set; }
        public string name { get; set; }
        public string serverName { get; set; }
    }

    internal class MicroListItem
    {
        public string id { get; set; }
        public string title { get; set; }
    }

    internal class ClassListItem
    {
        public string relateId { get; set; }
        public string relateName { get; set; }
        public string relateType { get; set; }
    }

    internal class Publication
    {
        public int id { get; set; }
        public string createDate { get; set; }
        public string title { get; set; }
        public string startDate { get; set; }
        public string finishedDate { get; set; }
        public int publisherId { get; set; }
        public string publisherName { get; set; }
        public List<Lesson> micros { get; set; }
        public List<PublishedClass> classes = new List<PublishedClass>();
    }

    internal class PublishedClass
    {
        public string relateId { get; set; }
        public string relateName { get; set; }
        public string relateType { get; set; }
        public List<Record> records { get; set; }
    }

    /// <summary>
    /// One student's record of a publication (MicroInfo.DetailMicro.RecordListItem).
    /// </summary>
    internal class Record
    {
        public string id { get; set; }
        public string createDate { get; set; }
        public string modifyDate { get; set; }
        public string publishedMicroId { get; set; }
        public string reviews { get; set; }
        public string reward { get; set; }
        public string finishedFlag { get; set; }
        public string userId { get; set; }
        public string userName { get; set; }
        public string finishedDate { get; set; }
        public string studentNumber { get; set; }
    }
    #endregion
}
