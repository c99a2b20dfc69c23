namespace FenroVia.SyvaNo.Models.UsersModel
{
    /// <summary>
    /// 修改头像的返回数据
    /// </summary>
    public class UserIconModel
    {
    }
}
