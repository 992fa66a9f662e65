/*
 * Pairs one request header name with its value, both kept as strings.
 */
namespace Galnelix.Framework.NetWork
{
    /// <summary>
    /// 请求头：名称与值
    /// </summary>
    public class RequestHeader
    {
        public string Names { get; set; }
        public string Values { get; set; }
    }
}
