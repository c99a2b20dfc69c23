/*
 * Names the three HTTP request methods a caller can choose between.
 */
namespace FenroVia.SyvaNo.Helpers
{
    public enum HttpVerb
    {
        GET, // 获取响应内容
        POST,
        HEAD // 获取响应头
    }
}
