using Newtonsoft.Json;

namespace Galnelix.Framework.WinFormMVC
{
    /// <summary>
    /// 应答模型基类：Timestamp 对应请求的 Sys_Timestamp
    /// </summary>
    public class ModelOutBase
    {
        public string Timestamp { get; set; }

        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// 错误应答：ErrorCode 不为 null 即为错误
    /// </summary>
    public class ErrorModel_out : ModelOutBase
    {
        public string ErrorCode { get; set; }
        public string ErrorMsg { get; set; }
    }
}
