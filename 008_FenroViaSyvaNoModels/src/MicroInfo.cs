/*
 * Plain data shapes for micro-lesson records, grouped by nested classes so each exchange has its
 * own Root. ArrangeModel.Root holds a list of ClassListItem targets and a list of MicroListItem
 * lessons. ArrangeManage.Root wraps one DataItem, which holds its own RealMicroArrayItem list.
 * DetailMicro.Root holds completion counts and a RecordListItem list, while MicroDetail and
 * CreateDate stand alone. None of the classes has behaviour, constructors or validation, so every
 * list property stays null until something assigns it, and callers must check before iterating.
 */
using System.Collections.Generic;

namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 微课(互动录播文件)model
    /// </summary>
    public class MicroInfo
    {

        /// <summary>
        /// 创建时间model
        /// </summary>
        public class CreateDate
        {
            /// <summary>
            /// The date pieces are split across fields of mixed types: day, month and year are
            /// ints, while hours, minutes, seconds and timezoneOffset are strings. Building a
            /// DateTime means parsing the string parts first, and no range is checked here, so a
            /// month of 13 or an empty minutes string passes through unchanged.
            /// </summary>
            public string date { get; set; }
            public int day { get; set; }
            public string hours { get; set; }
            public string minutes { get; set; }
            public int month { get; set; }
            public string seconds { get; set; }
            public string time { get; set; }
            public string timezoneOffset { get; set; }
            public int year { get; set; }
        }
        /// <summary>
        /// 互动微课详情model
        /// </summary>
        public class MicroDetail
        {
            /// <summary>
            /// The id here is an int, while MicroListItem.id and RealMicroArrayItem.id are strings.
            /// Putting a lesson with id 42 into a publish list means writing "42", and looking it
            /// up again by id needs the reverse conversion.
            /// </summary>
            public int id { get; set; }
            /// <summary>
            /// createDate is a single string here, not a CreateDate object, so moving a value
            /// between the two shapes needs a conversion.
            /// </summary>
            public string createDate { get; set; }
            public string modifyDate { get; set; }
            public string title { get; set; }
            public string description { get; set; }
            public string uuid { get; set; }
            public string type { get; set; }
            public int userId { get; set; }
            public int appId { get; set; }
            public string entityId { get; set; }
            /// <summary>
            /// playLength and lessonLength are strings, so sorting or summing them needs parsing
            /// first. Ordinal string order would put "100" before "99".
            /// </summary>
            public string playLength { get; set; }
            public string lessonLength { get; set; }
            public string subjectName { get; set; }
            public string subjectCode { get; set; }
            /// <summary>
            /// The md5 value is stored as a string with no format check. Comparing it with a
            /// locally computed hash through default string equality is case-sensitive, so both
            /// sides need the same letter case.
            /// </summary>
            public string md5 { get; set; }
            public string httpUrl { get; set; }
            public string thumbUrl { get; set; }

            /// <summary>
            /// name and serverName are separate strings. Nothing in this class ties either one to
            /// uuid or httpUrl, so keeping them consistent is up to the code that fills the object.
            /// </summary>
            public string name { get; set; }
            public string serverName { get; set; }

        }
        /// <summary>
        /// 发布微课的model
        /// </summary>
        public class ArrangeModel
        {
            /// <summary>
            /// 班级列表
            /// </summary>
            public class ClassListItem
            {
                /// <summary>
                /// 微群的Id
                /// </summary>
                public string relateId { get; set; }
                /// <summary>
                /// 微群名称
                /// </summary>
                public string relateName { get; set; }
                /// <summary>
                /// relateType travels with relateId and relateName. ArrangeManage.DataItem carries
                /// the same three string fields, so a value sent here can be matched with the one
                /// read back there only if both keep exactly the same spelling.
                /// </summary>
                public string relateType { get; set; }
            }
            /// <summary>
            /// 微课列表
            /// </summary>
            public class MicroListItem
            {
                /// <summary>
                /// id
                /// </summary>
                public string id { get; set; }
                /// <summary>
                /// 标题
                /// </summary>
                public string title { get; set; }
            }
            /// <summary>
            /// 微课发布参数
            /// </summary>
            public class Root
            {
                /// <summary>
                /// 发布人Id
                /// </summary>
                public int publisherId { get; set; }
                /// <summary>
                /// 开始时间
                /// </summary>
                public string startDate { get; set; }
                /// <summary>
                /// 结束时间
                /// </summary>
                public string finishedDate { get; set; }
                /// <summary>
                /// 覆盖的标题
                /// </summary>
                public string title { get; set; }
                /// <summary>
                /// 班级列表
                /// </summary>
                public List<ClassListItem> classList { get; set; }
                /// <summary>
                /// 标题列表
                /// </summary>
                public List<MicroListItem> microList { get; set; }
            }
        }
        /// <summary>
        /// 微课管理中的微课
        /// </summary>
        public class ArrangeManage
        {
            /// <summary>
            /// 话题(视频)列表
            /// </summary>
            public class RealMicroArrayItem
            {
                /// <summary>
                /// 微课Id
                /// </summary>
                public string id { get; set; }
                /// <summary>
                /// 话题(视频)标题
                /// </summary>
                public string title { get; set; }
                /// <summary>
                /// 缩略图url
                /// </summary>
                public string thumbUrl { get; set; }
                /// <summary>
                /// 学科Name
                /// </summary>
                public string subjectName { get; set; }
                /// <summary>
                /// 时长
                /// </summary>
                public string lessonLength { get; set; }
            }
            /// <summary>
            /// 已发布微课详情
            /// </summary>
            public class DataItem
            {
                /// <summary>
                /// 发布微课的Id
                /// </summary>
                public int id { get; set; }
                /// <summary>
                /// 创建时间
                /// </summary>
                public string createDate { get; set; }
                /// <summary>
                /// 修改时间
                /// </summary>
                public string modifyDate { get; set; }
                /// <summary>
                /// relateId has the same string type as ClassListItem.relateId. A published record
                /// can therefore be paired with the class it was sent to by plain string
                /// comparison, without conversion.
                /// </summary>
                public string relateId { get; set; }
                /// <summary>
                /// publishMicroLessonId is a string, while this record's own id is an int. They are
                /// separate keys, and this class derives neither one from the other.
                /// </summary>
                public string publishMicroLessonId { get; set; }
                public string relateName { get; set; }
                /// <summary>
                /// 标题
                /// </summary>
                public string title { get; set; }
                /// <summary>
                /// 开始时间
                /// </summary>
                public string startDate { get; set; }
                /// <summary>
                /// 结束时间
                /// </summary>
                public string finishedDate { get; set; }
                /// <summary>
                /// 发布人Id
                /// </summary>
                public int publisherId { get; set; }
                /// <summary>
                /// 发布人名称
                /// </summary>
                public string publisherName { get; set; }
                /// <summary>
                /// 话题(视频)列表
                /// </summary>
                public List<RealMicroArrayItem> realMicroList { get; set; }
                /// <summary>
                /// relateType pairs with relateId above. The completion counts below are strings
                /// here but ints on DetailMicro.Root, so showing a ratio such as "3" out of "3"
                /// plus "2" means parsing both values first. int.Parse would throw on an empty or
                /// non-numeric value.
                /// </summary>
                public string relateType { get; set; }
                /// <summary>
                /// 完成数量
                /// </summary>
                public string finishedCount { get; set; }
                /// <summary>
                /// 未完成数量
                /// </summary>
                public string unFinishedCount { get; set; }
            }
            /// <summary>
            /// 已发布微课管理
            /// </summary>
            public class Root
            {
                /// <summary>
                /// 已发布微课详情
                /// </summary>
                public DataItem Item { get; set; }
            }
        }
        /// <summary>
        /// 发布统计详情model
        /// </summary>
        public class DetailMicro
        {
            /// <summary>
            /// 详情列表
            /// </summary>
            public class RecordListItem
            {
                /// <summary>
                /// 学生学习记录的Id
                /// </summary>
                public string id { get; set; }
                /// <summary>
                /// 创建时间
                /// </summary>
                public string createDate { get; set; }
                /// <summary>
                /// 修改时间
                /// </summary>
                public string modifyDate { get; set; }
                /// <summary>
                /// 发布微课的Id
                /// </summary>
                public string publishedMicroId { get; set; }
                /// <summary>
                /// 点评(点评的字数)
                /// </summary>
                public string reviews { get; set; }
                /// <summary>
                /// 报酬(奖赏的乌币)
                /// </summary>
                public string reward { get; set; }
                /// <summary>
                /// 完成(0:完成 1：未完成)
                /// </summary>
                public string finishedFlag { get; set; }
                /// <summary>
                /// 学生Id
                /// </summary>
                public string userId { get; set; }
                /// <summary>
                /// 学生姓名
                /// </summary>
                public string userName { get; set; }
                /// <summary>
                /// 完成时间
                /// </summary>
                public string finishedDate { get; set; }
                /// <summary>
                /// 学号(学生的学号)
                /// </summary>
                public string studentNumber { get; set; }
            }
            /// <summary>
            /// 发布统计
            /// </summary>
            public class Root
            {
                /// <summary>
                /// 完成数量
                /// </summary>
                public int finishedCount { get; set; }
                /// <summary>
                /// 完成话题(视频)数量
                /// </summary>
                public int partFinishedCount { get; set; }
                /// <summary>
                /// 未完成
                /// </summary>
                public int unFinishedCount { get; set; }
                /// <summary>
                /// 详情表
                /// </summary>
                public List<RecordListItem> recordList { get; set; }
            }
        }
    }
}
