namespace FenroVia.SyvaNo.Models.UsersModel
{
    /// <summary>
    /// 用户所在学校
    /// </summary>
    public class SchoolInfoModel
    {
        public int id { get; set; }
        public string name { get; set; }
        public string badgeUrl { get; set; }
        public string province { get; set; }
        public string city { get; set; }
        public string regionCode { get; set; }
    }
}
