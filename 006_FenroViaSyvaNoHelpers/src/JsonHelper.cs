/*
 * Wraps Json.NET in two overloads. The one taking a JSON string and an explicit type argument
 * deserializes; the one taking any T serializes.
 */
using Newtonsoft.Json;

namespace FenroVia.SyvaNo.Helpers
{
    /// <summary>
    /// Json序列化与反序列化
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// 将Json字符串反序列化为对象，字符串为空或无法解析时返回默认值
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="json">Json字符串</param>
        public static T JsonSerializer<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                // Null, empty or whitespace input gives default(T) before Json.NET sees it. Only
                // JsonException is swallowed below; other exceptions still propagate.
                return default(T);
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (JsonException)
            {
                return default(T);
            }
        }

        /// <summary>
        /// 将对象序列化为Json字符串
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="obj">对象</param>
        public static string JsonSerializer<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
