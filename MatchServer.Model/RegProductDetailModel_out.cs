/*
 * Output model for one product's market view: a K-line list, buy and sell depute lists and ticks,
 * serialized by ToJson.
 */
namespace MatchServer.Model
{
    using Galnelix.Framework.WinFormMVC;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class RegProductDetailModel_out : ModelOutBase
    {
        public int ProductId { get; set; }

        /// <summary>
        /// KList is a public field that starts as an empty list, so Json.NET writes [] for it; the
        /// other lists are null until set.
        /// </summary>
        public List<KLineModel> KList = new List<KLineModel>();

        public List<DeputeModels> BuyDeputeList { get; set; }

        public List<DeputeModels> SellDeputeList { get; set; }

        public List<TickModel> TickList { get; set; }

        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
