using System;
using System.IO;

namespace CheckUpdate.Uitily
{
    /// <summary>
    /// INI配置文件读取（托管实现，不依赖Win32 API）
    /// </summary>
    public class IniFileHelper
    {
        //INI文件路径
        private string iniPath;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="path">INI文件路径</param>
        public IniFileHelper(string path)
        {
            iniPath = path;
        }

        /// <summary>
        /// 读取节点下某个键的值，找不到时返回默认值
        /// </summary>
        /// <param name="section">节点名</param>
        /// <param name="key">键名</param>
        /// <param name="defaultValue">默认值</param>
        public string ReadString(string section, string key, string defaultValue)
        {
            bool inSection = false;
            foreach (string rawLine in File.ReadAllLines(iniPath))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    //进入或离开要查找的节点
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int index = line.IndexOf('=');
                if (inSection && index > 0 && string.Equals(line.Substring(0, index).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(index + 1).Trim();
                }
            }
            return defaultValue;
        }
    }
}
