/*
 * Output model for one product posting's details: quantities, the StartTime to EndTime window, the
 * freeze settings, per-order count limits, price, cancel permission and charge. ToJson overrides
 * the ModelOutBase member and hands the whole object to Json.NET with default settings, so each
 * public property appears under its own name.
 */
namespace MatchServer.Model
{
    using Galnelix.Framework.WinFormMVC;
    using Newtonsoft.Json;
    using System;

    public class ProductPostDetailModel_out : ModelOutBase
    {
        public int Id { get; set; }

        public int ProductId { get; set; }

        public string ProductName { get; set; }

        public string CategoryName { get; set; }

        public int AllCount { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public bool IsFrozen { get; set; }

        public decimal FrozenRate { get; set; }

        public int FrozenType { get; set; }

        public DateTime FrozenTime { get; set; }

        public int FrozenDays { get; set; }

        public int AcceptAskType { get; set; }

        public int PerMinCount { get; set; }

        public int PerMaxCount { get; set; }

        public decimal Price { get; set; }

        public bool IsAllowedCancel { get; set; }

        public string Note { get; set; }

        public decimal PerMinLastMoney { get; set; }

        public decimal Charge { get; set; }

        /// <summary>
        /// The object is serialized as it is, so DateTime values come out in Json.NET's default ISO
        /// 8601 text.
        /// </summary>
        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
