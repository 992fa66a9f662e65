/*
 * Holds one reply from the server as raw JSON text.
 */
namespace Galnelix.Framework.Communication
{
    /// <summary>
    /// 服务器返回的一条应答（JSON文本）
    /// </summary>
    public class ReceiveData
    {
        public string Data { get; set; }
    }
}
