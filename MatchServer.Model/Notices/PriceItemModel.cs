using MatchTrader.NetCore;
using Newtonsoft.Json;

namespace MatchServer.Model.Notices
{
    public class PriceItemModel
    {
        /// <summary>
        /// One trade (price, Unix seconds, count) in the PL list of ProductNotice.
        /// </summary>
        public decimal P { get; set; }
        public int T { get; set; }
        public int C { get; set; }
    }

  
}
