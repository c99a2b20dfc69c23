namespace FenroVia.SyvaNo.Models.UsersModel
{
    /// <summary>
    /// 用户所在学校（与获取学校的原生码模块的数据相同）
    /// </summary>
    public class SchoolInfoModel : SchoolInfo.GetGaneral.Data
    {
    }
}
