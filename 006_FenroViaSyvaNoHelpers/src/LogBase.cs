/*
 * Sends Debug and Error messages to a single log4net logger. The static field is built once, on
 * first use of LogBase. Building it first configures log4net for this assembly's repository from
 * the XML text stored in the log4net resource.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using log4net;
using log4net.Config;

namespace FenroVia.SyvaNo.Helpers
{
    /// <summary>
    /// 日志（log4net，配置取自资源 log4net）
    /// </summary>
    public static class LogBase
    {
        static readonly ILog log = CreateLog();

        static ILog CreateLog()
        {
            // The resource text is wrapped in a UTF-8 stream because XmlConfigurator reads its
            // configuration from a stream.
            using (Stream config = new MemoryStream(Encoding.UTF8.GetBytes(Properties.Resources.log4net)))
            {
                XmlConfigurator.Configure(LogManager.GetRepository(Assembly.GetExecutingAssembly()), config);
            }
            return LogManager.GetLogger(typeof(LogBase));
        }

        /// <summary>
        /// 调试日志
        /// </summary>
        /// <param name="message">内容</param>
        public static void Debug(string message)
        {
            log.Debug(message);
        }

        /// <summary>
        /// 错误日志
        /// </summary>
        /// <param name="message">内容</param>
        /// <param name="ex">异常</param>
        public static void Error(string message, Exception ex)
        {
            log.Error(message, ex);
        }
    }
}
