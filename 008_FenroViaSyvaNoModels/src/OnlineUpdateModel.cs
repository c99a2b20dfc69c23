/*
 * Plain data describing the version published for update: version and release strings with extra
 * variants, a description, two download addresses and an isForce flag.
 */
namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 服务器上的当前版本信息
    /// </summary>
    public class OnlineUpdateModel
    {
        public string version { get; set; }
        public string versionExt { get; set; }
        public string releaseDate { get; set; }
        public string releaseDataExt { get; set; }
        /// <summary>
        /// 更新包（zip）地址
        /// </summary>
        public string packageFile { get; set; }
        /// <summary>
        /// 安装程序地址
        /// </summary>
        public string setupFile { get; set; }
        public string description { get; set; }
        public bool isForce { get; set; }
    }
}
