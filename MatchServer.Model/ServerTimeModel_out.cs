/*
 * Wraps one server time value; ToJson emits a single ServerTime key in Json.NET's default ISO 8601
 * form.
 */
namespace MatchServer.Model
{
    using Galnelix.Framework.WinFormMVC;
    using Newtonsoft.Json;
    using System;

    public class ServerTimeModel_out : ModelOutBase
    {
        public DateTime ServerTime { get; set; }

        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
