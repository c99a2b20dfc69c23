namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 本地wkx显示model
    /// </summary>
    public static class LocationInfoModel
    {
        /// <summary>
        /// 状态
        /// </summary>
        public enum PenState
        {
            /// <summary>
            /// 按下
            /// </summary>
            Down = 1,
            /// <summary>
            /// 移动
            /// </summary>
            Move = 2,
            /// <summary>
            /// 抬起
            /// </summary>
            Up = 3,
        }

        #region 变量

        /// <summary>
        /// 网站
        /// </summary>
        public static string Host = "https://learnhub.example";
        /// <summary>
        /// ApiHost is separate from Host. Both are mutable statics, so any code can change them at
        /// runtime, and every later request then uses the new value.
        /// </summary>
        public static string ApiHost = "https://api.learnhub.example";
        /// <summary>
        /// 客户端版本
        /// </summary>
        public static string ClientVersion = "1.0";
        /// <summary>
        /// App版本
        /// </summary>
        public static string AppVersion = "1.0";
        /// <summary>
        /// 操作系统
        /// </summary>
        public static string ClientOs = "window";
        /// <summary>
        /// 是否有新的本地微课
        /// </summary>
        public static bool HasNewLocationWkxFIles = false;
        /// <summary>
        /// 是否有新的上传微课
        /// </summary>
        public static bool HasNewUploadWkxFIles = false;
        /// <summary>
        /// 是否有新的已发布的微课文件
        /// </summary>
        public static bool HasNewArrangementedWkxFIles = false;
        /// <summary>
        /// 根路径
        /// </summary>
        public static readonly string FenroViaPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\FenroVia Files";
        /// <summary>
        /// 本地微课路径
        /// </summary>
        public static readonly string LocationWkxPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\FenroVia Files\\Location\\";
        /// <summary>
        /// 本地微课配置文件
        /// </summary>
        public static readonly string LocationWkxConfigPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\FenroVia Files\\Location\\localWkx.json";
        /// <summary>
        /// 临时路径
        /// </summary>
        public static readonly string TempPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\FenroVia Files\\Temp\\";
        /// <summary>
        /// 网页临时路径
        /// </summary>
        public static readonly string WebWkxTempPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\FenroVia Files\\WebWkxTemp\\";
        /// <summary>
        /// ppt路径
        /// </summary>
        public static readonly string TempPPtFile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\FenroVia Files\\TempPpt\\";
        /// <summary>
        /// 配置文件
        /// </summary>
        public static readonly string IniConfigFile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\FenroVia Files\\WkxConfig\\Config.ini";
        #endregion
    }
}
