/*
 * Holds the update settings read from update.ini: the zip and full-installer download URLs, the
 * new version, its description, the folder the zip is extracted into and a release date. All of
 * them are plain strings with no validation.
 */
namespace CheckUpdate.Models
{
    /// <summary>
    /// 升级的信息
    /// </summary>
    public class UpdateInfoModel
    {
        private string _downloadzipUrl;

        /// <summary>
        /// 下载Zip文件的Url
        /// </summary>
        public string DownloadZipUrl
        {
            get { return _downloadzipUrl; }
            set { _downloadzipUrl = value; }
        }
        /// <summary>
        /// Opened by the download link, as an alternative to the automatic zip update.
        /// </summary>
        private string _downloadexeSetupUrl;

        /// <summary>
        /// 下载Exe文件的Url
        /// </summary>
        public string DownloadExeSetupUrl
        {
            get { return _downloadexeSetupUrl; }
            set { _downloadexeSetupUrl = value; }
        }
        private string _newVersion;

        /// <summary>
        /// 新发布的版本
        /// </summary>
        public string NewVersion
        {
            get { return _newVersion; }
            set { _newVersion = value; }
        }
        private string _updateDes;

        /// <summary>
        /// 更新到此版本的描述
        /// </summary>
        public string UpdateDes
        {
            get { return _updateDes; }
            set { _updateDes = value; }
        }
        /// <summary>
        /// Destination directory passed to ZipHelper.UnZip. It is created there if it does not
        /// exist.
        /// </summary>
        private string _exeRunFolderPath;

        /// <summary>
        /// 拷贝到执行目录
        /// </summary>
        public string ExeRunFolderPath
        {
            get { return _exeRunFolderPath; }
            set { _exeRunFolderPath = value; }
        }
        private string _releasedate;

        /// <summary>
        /// 发布时间
        /// </summary>
        public string ReleaseDate
        {
            get { return _releasedate; }
            set { _releasedate = value; }
        }
    }
}
