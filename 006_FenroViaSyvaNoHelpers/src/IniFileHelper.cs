/*
 * Reads and writes key=value lines under [section] headers by scanning the whole file as text on
 * every call. IsSection and IsKey hold the matching rules shared by reader and writer: names
 * compare case-insensitively and surrounding whitespace is ignored. WriteString rewrites the whole
 * file whenever it changes it.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace FenroVia.SyvaNo.Helpers
{
    /// <summary>
    /// INI配置文件读写（托管实现，不依赖Win32 API）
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
            // The file must exist here. Every header resets inSection, so keys are searched in
            // every section with the given name, and the first match wins.
            foreach (string rawLine in File.ReadAllLines(iniPath))
            {
                string line = rawLine.Trim();
                if (IsSection(line))
                {
                    //进入或离开要查找的节点
                    inSection = IsSection(line, section);
                    continue;
                }
                if (inSection && IsKey(line, key))
                {
                    // The value is everything after the first '=', trimmed, so "Name = a=b " gives
                    // "a=b".
                    return line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// 写入节点下某个键的值，文件、节点或键不存在时新建
        /// </summary>
        /// <param name="section">节点名</param>
        /// <param name="key">键名</param>
        /// <param name="value">值</param>
        public void WriteString(string section, string key, string value)
        {
            List<string> lines = File.Exists(iniPath) ? new List<string>(File.ReadAllLines(iniPath)) : new List<string>();
            // insertIndex stays -1 until the target header is found. After that it points just
            // past the section's last non-blank line, so new keys go before trailing blank lines.
            int insertIndex = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (IsSection(line))
                {
                    if (insertIndex >= 0)
                    {
                        //已到下一个节点
                        break;
                    }
                    if (IsSection(line, section))
                    {
                        insertIndex = i + 1;
                    }
                    continue;
                }
                if (insertIndex < 0)
                {
                    continue;
                }
                if (IsKey(line, key))
                {
                    // The line is rebuilt from the given key, so the original spacing and key
                    // casing are replaced.
                    lines[i] = key + "=" + value;
                    File.WriteAllLines(iniPath, lines);
                    return;
                }
                if (line.Length > 0)
                {
                    insertIndex = i + 1;
                }
            }
            if (insertIndex < 0)
            {
                lines.Add("[" + section + "]");
                insertIndex = lines.Count;
            }
            // Writing A/y=2 into ["[A]","x=1","","[B]"] sets insertIndex to 1, then to 2 after
            // x=1, and stops at [B]. The result is ["[A]","x=1","y=2","","[B]"].
            lines.Insert(insertIndex, key + "=" + value);
            File.WriteAllLines(iniPath, lines);
        }

        static bool IsSection(string line)
        {
            return line.StartsWith("[") && line.EndsWith("]");
        }

        static bool IsSection(string line, string section)
        {
            // Callers pass only lines that passed IsSection, so the line has at least two
            // characters and cutting off the brackets stays in range.
            return string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
        }

        static bool IsKey(string line, string key)
        {
            int index = line.IndexOf('=');
            // index > 0 rejects lines that start with '=' and lines that have none.
            return index > 0 && string.Equals(line.Substring(0, index).Trim(), key, StringComparison.OrdinalIgnoreCase);
        }
    }
}
