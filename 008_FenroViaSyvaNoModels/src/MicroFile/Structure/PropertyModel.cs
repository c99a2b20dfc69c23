/*
 * Declares the object graph for property.json: a PropertyModel root holding course, authorization,
 * general and software sections, each a class of plain properties. Clone makes an independent copy
 * of the whole graph by serializing it to XML in memory and reading it back.
 */
using System.IO;
using System.Xml.Serialization;

namespace FenroVia.MicroFile.Structure
{
    /// <summary>
    /// 微课属性（property.json）
    /// </summary>
    public class PropertyModel
    {
        /// <summary>
        /// A section that is null stays null through Clone.
        /// </summary>
        public CourseModel course { get; set; }
        public AuthorizationModel authorization { get; set; }
        public GeneralModel general { get; set; }
        public SoftwareModel software { get; set; }

        /// <summary>
        /// 深拷贝
        /// </summary>
        public PropertyModel Clone()
        {
            // XmlSerializer copies public read/write properties and needs public parameterless
            // constructors. Every class here has only such properties and implicit constructors,
            // so the whole graph is copied and no object is shared.
            var serializer = new XmlSerializer(typeof(PropertyModel));
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, this);
                // Rewinding is required because Serialize leaves the position at the end, where
                // Deserialize would find no data.
                stream.Position = 0;
                return (PropertyModel)serializer.Deserialize(stream);
            }
        }
    }

    /// <summary>
    /// 课程信息
    /// </summary>
    public class CourseModel
    {
        public string bookId { get; set; }
        public string bookName { get; set; }
        public string bookSectionId { get; set; }
        public string bookSectionName { get; set; }
        public string bookUnitId { get; set; }
        public string bookUnitName { get; set; }
        /// <summary>
        /// Dates here are kept as strings, so no date format is parsed or checked.
        /// </summary>
        public string createDate { get; set; }
        public string gradeCode { get; set; }
        public string gradeName { get; set; }
        public string id { get; set; }
        public string knowledge { get; set; }
        public string learnGoal { get; set; }
        /// <summary>
        /// 压缩密码
        /// </summary>
        public string MD5code { get; set; }
        public string ownerName { get; set; }
        public string subjectCode { get; set; }
        public string subjectName { get; set; }
        public string title { get; set; }
        public string type { get; set; }
        public string volumnCode { get; set; }
        public string volumnName { get; set; }
        public string ownerId { get; set; }
        /// <summary>
        /// 时长（毫秒）
        /// </summary>
        public int duration { get; set; }
    }

    /// <summary>
    /// 版权信息
    /// </summary>
    public class AuthorizationModel
    {
        public string author { get; set; }
        public string contributor { get; set; }
        public string copyright { get; set; }
        public string manufacturer { get; set; }
        public string permission { get; set; }
        public string publisher { get; set; }
        public string source { get; set; }
    }

    /// <summary>
    /// 文件信息
    /// </summary>
    public class GeneralModel
    {
        public string fileVersion { get; set; }
        public string lanauage { get; set; }
    }

    /// <summary>
    /// 软件信息
    /// </summary>
    public class SoftwareModel
    {
        public string editor { get; set; }
        public string minEditorVersion { get; set; }
        public string minPlayerVersion { get; set; }
        public string version { get; set; }
        public string createDate { get; set; }
        public string modifyDate { get; set; }
    }
}
