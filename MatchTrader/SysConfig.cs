/*
 * Fills the shared GlobalSingleton settings with fixed product names, URLs and server lists, then
 * lets App.config override some of them. Init first builds the trading and market-data server
 * arrays on one fixed host. If the TradeServerHost setting is present, it rewrites the host on
 * every entry and keeps each port. A BugUrl setting likewise replaces the default report address.
 * Calling Init again rebuilds both arrays from the fixed values and reapplies the overrides.
 */
using System.Configuration;
using MatchTrader.Frame.Core;

namespace MatchTrader
{
    public static class SysConfig
    {
        /// <summary>
        /// 系统初始化接口
        /// </summary>
        public static void Init()
        {
            GlobalSingleton.SoftName = "示例商城交易系统";
            GlobalSingleton.SoftId = "sampleshop'";
            // Five trading entries, all on one host, on ports 9290 through 9294.
            GlobalSingleton.ServerHost = new[]
                                             {
                                                 new Server() {Name = "本地服务器1", Host = "trade.example", Port = 9290},
                                                 new Server() {Name = "本地服务器2", Host = "trade.example", Port = 9291},
                                                 new Server() {Name = "本地服务器3", Host = "trade.example", Port = 9292},
                                                 new Server() {Name = "本地服务器4", Host = "trade.example", Port = 9293},
                                                 new Server() {Name = "本地服务器5", Host = "trade.example", Port = 9294},
                                             };
                                               

            // The single market-data entry uses the same host and port as the first trading entry.
            GlobalSingleton.MarketServerHost = new[]
                                             {
                                                 new Server() {Name = "本地服务器", Host = "trade.example", Port = 9290},
                                             };
            
            GlobalSingleton.Version = 12306;
            GlobalSingleton.ProductTypeName = "藏品";
            GlobalSingleton.HomePage = "http://www.shop.example";
            GlobalSingleton.FormNameSpace = "MatchTrader.Frame";
            GlobalSingleton.FormNameSpaceEx = "MatchTrader.Frame.Ex";
            GlobalSingleton.RefOpenUrl = "http://refopen.shop.example"; 
            GlobalSingleton.CompanyName = "示例商城交易系统";
            GlobalSingleton.WebSite = "官网：www.shop.example";
            GlobalSingleton.Phone = "";
            GlobalSingleton.IsAllowedVisitor = false;

            // App.config 中设置了 TradeServerHost 时，所有服务器都改用该主机
            string tradeServerHost = ConfigurationManager.AppSettings["TradeServerHost"];
            // A missing key gives null and an empty value gives an empty string, and both leave
            // the fixed host in place.
            if (!string.IsNullOrEmpty(tradeServerHost))
            {
                foreach (Server server in GlobalSingleton.ServerHost)
                {
                    // Only Host is changed, so every entry keeps its own port.
                    server.Host = tradeServerHost;
                }
                // The market-data entry is a separate Server object from the first trading entry,
                // so it needs its own loop even though the two share a host and port.
                foreach (Server server in GlobalSingleton.MarketServerHost)
                {
                    server.Host = tradeServerHost;
                }
            }
            string bugUrl = ConfigurationManager.AppSettings["BugUrl"];
            // Without a non-empty BugUrl setting, the field keeps its initializer value.
            if (!string.IsNullOrEmpty(bugUrl))
            {
                BugUrl = bugUrl;
            }

        }

        /// <summary>
        /// Set by the static field initializer, so it holds this value even if Init is never
        /// called.
        /// </summary>
        public static string BugUrl = "http://bugs.vendor.example/Home/Receive";


    }
}
