/*
 * Describes a school record as nested types: Root pairs a result string with one Data object
 * holding the school's id, name, badge URL, province, city and region code.
 */
namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 获取学校的原生码模块
    /// </summary>
    public class SchoolInfo
    {
        public class GetGaneral
        {
            public class Data
            {
                public int id { get; set; }
                public string name { get; set; }
                public string badgeUrl { get; set; }
                public string province { get; set; }
                public string city { get; set; }
                public string regionCode { get; set; }
            }

            public class Root
            {
                public string result { get; set; }
                public Data data { get; set; }
            }
        }
    }
}
