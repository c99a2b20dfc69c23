using System.IO;
using System.Windows;
using FenroVia.SyvaNo.Helpers;
using FenroVia.SyvaNo.Models;

namespace FenroVia.SyvaNo.ViewModels
{
    /// <summary>
    /// 服务器地址设置窗体模型
    /// </summary>
    public class IpConfigViewModel : WindowViewModelBase
    {
        private string serverIp;
        private string apiIp;

        /// <summary>
        /// 服务器地址设置窗体模型构造函数，显示当前使用的地址
        /// </summary>
        public IpConfigViewModel()
        {
            ServerIp = LocationInfoModel.Host;
            ApiIp = LocationInfoModel.ApiHost;
        }

        /// <summary>
        /// 服务器地址（LocationInfoModel.Host）
        /// </summary>
        public string ServerIp
        {
            get { return serverIp; }
            set { serverIp = value; OnPropertyChanged("ServerIp"); }
        }

        /// <summary>
        /// 接口地址（LocationInfoModel.ApiHost）
        /// </summary>
        public string ApiIp
        {
            get { return apiIp; }
            set { apiIp = value; OnPropertyChanged("ApiIp"); }
        }

        /// <summary>
        /// 保存地址并关闭窗体
        /// </summary>
        public void Save_Click(object sender, RoutedEventArgs e)
        {
            // The addresses go to Config.ini, which LoginWindowViewModel reads back whenever the
            // login window opens, and into the statics, so the next request already uses them.
            string configDir = Path.GetDirectoryName(LocationInfoModel.IniConfigFile);
            if (!Directory.Exists(configDir)) Directory.CreateDirectory(configDir);
            IniFileHelper ini = new IniFileHelper(LocationInfoModel.IniConfigFile);
            ini.WriteString("Config", "Host", ServerIp);
            ini.WriteString("Config", "ApiHost", ApiIp);
            LocationInfoModel.Host = ServerIp;
            LocationInfoModel.ApiHost = ApiIp;
            base.Close_Click(sender, e);
        }
    }
}
