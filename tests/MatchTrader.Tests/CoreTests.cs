/*
 * Tests the client core's shared state and helpers without a window: network status, quick-key
 * lookup, the product pool, loaders over a local TCP peer, the ini config file, and the k-line
 * disk cache and bar merging. The constructor sets SoftName and SoftId before each test. All tests
 * use the same GlobalSingleton instance, so IsOnLine, quick keys, ServerHost and CustomerId
 * persist between them. The k-line tests write a cache file under DataCachPath, read its last
 * records back, load them into a KlineSafeCollection, and merge trades or bars into them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MatchServer.Model;
using MatchServer.Model.Notices;
using MatchTrader.Frame.Core;
using MatchTrader.NetCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// The rules of 005's singletons, pool, quick keys, config file and k-line cache.
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so this instance is obtained
        /// before SoftName and SoftId are set.
        /// </summary>
        readonly GlobalSingleton global = GlobalSingleton.CreateInstance();

        public CoreTests()
        {
            // These are static and are set again for each test, because xUnit builds a new
            // instance per test method.
            GlobalSingleton.SoftName = "MatchTraderTests";
            GlobalSingleton.SoftId = "MatchTraderTests";
        }

        [Fact]
        public void BroadCast_NetChange_SetsIsOnLineByStatus()
        {
            var events = GlobalEventSingleton.CreateInstance();
            // Each status sets IsOnLine directly: Normal and Connected turn it on, while
            // DisConnect and ConnectFail turn it off.
            events.BroadCast_NetChange(NetStatus.Normal, 100);
            Assert.True(global.IsOnLine);
            events.BroadCast_NetChange(NetStatus.DisConnect, 0);
            Assert.False(global.IsOnLine);
            events.BroadCast_NetChange(NetStatus.Connected, 100);
            Assert.True(global.IsOnLine);
            events.BroadCast_NetChange(NetStatus.ConnectFail, 0);
            Assert.False(global.IsOnLine);
        }

        [Fact]
        public void GetQuickKey_ListsMatchesOrderedByKey()
        {
            // InitiQuickKey resets the list before the keys below are added.
            global.InitiQuickKey();
            foreach (string key in new[] { "MACD", "MA", "603", "601", "160", "602" })
            {
                global.AddQuickKey(new QuickKey { Key = key });
            }
            // With three keys starting with "60", only those are returned, sorted, and "160" is
            // left out even though "603" was added first.
            Assert.Equal(new[] { "601", "602", "603" }, global.GetQuickKey("60").Select(k => k.Key));
            Assert.Equal(new[] { "MA", "MACD" }, global.GetQuickKey("MA").Select(k => k.Key));
            global.InitiQuickKey();
            global.AddQuickKey(new QuickKey { Key = "603" });
            global.AddQuickKey(new QuickKey { Key = "160" });
            // With only "603" and "160" present, "160" is returned too and sorted first. A key
            // that contains the input without starting with it can therefore still match.
            Assert.Equal(new[] { "160", "603" }, global.GetQuickKey("60").Select(k => k.Key));
        }

        [Fact]
        public void ProductPool_AppliesProductDetailsAndDeputeNotices()
        {
            var pool = new ProductPool();
            // Product 3 is in category 1, which GetAllProduct(1) reads later.
            pool.AddProduct(new List<ProductModel_out> { new ProductModel_out { Id = 3, Code = "600003", Name = "藏品三", CategoryId = 1 } });
            var product = JsonConvert.DeserializeObject<Dictionary<int, ProductNotice>>(
                "{\"3\":{\"Id\":3,\"P\":12.34,\"NC\":5,\"SFP\":12.35,\"SFC\":10,\"BFP\":12.33,\"BFC\":7,\"AC\":120,\"MxP\":12.5,\"MiP\":12.0,\"AM\":1480.5,\"DBC\":300,\"DSC\":250,\"BC\":70,\"SC\":50,\"PL\":[]}}");
            // ModifyProducts returns the ids it updated.
            Assert.Equal(new[] { 3 }, pool.ModifyProducts(product));
            bool exists;
            ProductModel_out p = pool.GetProduct(3, out exists);
            Assert.Equal(12.34m, p.Price);
            // Open takes the price from this first notice, 12.34.
            Assert.Equal(12.34m, p.Open);
            Assert.Equal(120, p.DayAllTrade);
            Assert.Equal(12.5m, p.MaxPrice);

            // The depute-count notice changes book fields on the same object p but leaves Price at
            // 12.34. GetProduct therefore hands out the pooled object itself.
            pool.ModifyProducts(JsonConvert.DeserializeObject<Dictionary<int, ProductDeputeCountModel>>("{\"3\":{\"DBC\":9,\"DSC\":8,\"BFC\":1,\"BFP\":12.1,\"SFC\":2,\"SFP\":12.6}}"));
            Assert.Equal(12.1m, p.BuyFirstPrice);
            Assert.Equal(8, p.DeputeSCount);
            Assert.Equal(12.34m, p.Price);
            // The same values show through the category listing.
            Assert.Equal(12.6m, pool.GetAllProduct(1).Single().SellFirstPrice);

            // Two detail notices each carry one trade. The tick list keeps both, so a later notice
            // appends rather than replaces.
            pool.ModifyProducts(JsonConvert.DeserializeObject<Dictionary<int, ProductDetailsNotice>>(
                "{\"3\":{\"Id\":3,\"TL\":[{\"T\":\"09:30:01\",\"P\":12.3,\"C\":5,\"TP\":0}],\"BL\":[{\"C\":7,\"P\":12.33}],\"SL\":[{\"C\":10,\"P\":12.35}]}}"));
            pool.ModifyProducts(JsonConvert.DeserializeObject<Dictionary<int, ProductDetailsNotice>>(
                "{\"3\":{\"Id\":3,\"TL\":[{\"T\":\"09:31:00\",\"P\":12.4,\"C\":2,\"TP\":1}],\"BL\":[],\"SL\":[]}}"));
            // Counts are sorted before comparing, so the check holds whatever order the list
            // stores them in.
            Assert.Equal(new[] { 5, 2 }, p.GetTickList().Select(t => t.Count).OrderByDescending(c => c));
        }

        [Fact]
        public void NewsLoader_KeepsTheHighestNewsIdInConfigIni()
        {
            // Deleting the config file makes the first request start from id 0.
            File.Delete(global.CfgFilePath);
            using (var peer = new LoopbackPeer { SkipHeartbeats = true })
            {
                // ServerHost is pointed at the local peer's port before Connect.
                GlobalSingleton.ServerHost = new[] { new Server { Host = "127.0.0.1", Port = peer.Port } };
                TCPSingleton.CreateInstance().Connect();
                global.CustomerId = 1001;
                global.SignStr = "S";
                var loader = new NewsLoader();
                var loaded = new ManualResetEventSlim();
                loader.NewsListByMaxIdLoadFinish += list => loaded.Set();

                loader.GetNewsListByMaxId();
                // The request JSON carries its query in "c" and a timestamp in "ts". The reply
                // below echoes that ts with t "resp".
                JObject request = JObject.Parse(peer.Read());
                Assert.StartsWith("Id=0&", (string)request["c"]);
                string ts = (string)request["ts"];
                // Ids 5 and 3 arrive out of order, and the highest, 5, is the one stored.
                var reply = new ListModel_out<NewsModel_out> { Timestamp = ts, ItemCollection = new List<NewsModel_out> { new NewsModel_out { Id = 5 }, new NewsModel_out { Id = 3 } } };
                peer.Send(JsonConvert.SerializeObject(new { t = "resp", ts = ts, d = JsonConvert.SerializeObject(reply) }));
                Assert.True(loaded.Wait(5000));
                // Waits 200 ms after the finish event before the file is read.
                Thread.Sleep(200);

                Assert.Equal("5", new IniFile(global.CfgFilePath).ReadValue("NewsCache", "MaxNewsId"));
                // A page of older news leaves the stored id where it is.
                var paged = new ManualResetEventSlim();
                loader.NewsListLoadFinish += page => paged.Set();
                loader.GetNewsList(null, DateTime.Now, 1, 10);
                ts = (string)JObject.Parse(peer.Read())["ts"];
                var older = new PageResultModel_out<NewsModel_out> { Timestamp = ts, EntityCollection = new List<NewsModel_out> { new NewsModel_out { Id = 2 } } };
                peer.Send(JsonConvert.SerializeObject(new { t = "resp", ts = ts, d = JsonConvert.SerializeObject(older) }));
                Assert.True(paged.Wait(5000));
                Thread.Sleep(200);
                loader.GetNewsListByMaxId();
                // This request reads the stored id back, showing that the page of older news did
                // not lower it.
                Assert.StartsWith("Id=5&", (string)JObject.Parse(peer.Read())["c"]);
                TCPSingleton.CreateInstance().Close();
            }
            // IniFile is checked on its own here. Values in two sections coexist, and a missing
            // key or a missing file both read as an empty string.
            var ini = new IniFile(global.CfgFilePath);
            ini.WriteValue("SysCfg", "DefaultPage", "trade");
            ini.WriteValue("NewsCache", "MaxNewsId", "7");
            Assert.Equal("7", ini.ReadValue("NewsCache", "MaxNewsId"));
            Assert.Equal("trade", ini.ReadValue("SysCfg", "DefaultPage"));
            Assert.Equal("", ini.ReadValue("SysCfg", "Missing"));
            Assert.Equal("", new IniFile(global.CfgFilePath + ".absent").ReadValue("SysCfg", "DefaultPage"));
        }

        [Fact]
        public void Loaders_WithTheConnectionDown_GetAnErrorAndLoadAgain_MoneyIsZeroBeforeTheAccountLoads()
        {
            // The connection is closed first, so each load fails before any request is sent.
            TCPSingleton.CreateInstance().Close();
            var errors = new System.Collections.Concurrent.BlockingCollection<string>();
            var loader = new BankSignInfoDetailLoader();
            loader.LoadError += msg => errors.Add(msg);
            string error;
            loader.LoadSignInfo();
            Assert.True(errors.TryTake(out error, 5000));
            // A second call after a failure raises LoadError again, so one failed load does not
            // stop the next.
            loader.LoadSignInfo();
            Assert.True(errors.TryTake(out error, 5000));
            Assert.Equal("网络连接中断，请求未能发出", error);

            // AllMoney is 0 while no account data has been loaded.
            Assert.Equal(0m, new TradeTotalLoader().AllMoney());
        }

        /// <summary>
        /// Each record is four floats then two ints, 4*4+2*4 = 24 bytes, written by BinaryWriter in
        /// little-endian order. The last int is the bar time, for example 600.
        /// </summary>
        static byte[] Records(params float[][] bars)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            foreach (float[] bar in bars)
            {
                writer.Write(bar[0]); writer.Write(bar[1]); writer.Write(bar[2]); writer.Write(bar[3]);
                writer.Write((int)bar[4]); writer.Write((int)bar[5]);
            }
            return stream.ToArray();
        }

        [Fact]
        public void KLineCache_ReadsTheLast24ByteRecordsAndComputePriceBuildsBars()
        {
            var processer = new KLineProcesser();
            Directory.CreateDirectory(global.DataCachPath);
            // The cache file is named from the product id and period, for example 77_0.dat under
            // DataCachPath.
            string path = string.Format(@"{0}\{1}_{2}.dat", global.DataCachPath, 77, 0);
            File.Delete(path);
            processer.Write(path, 77, 0, Records(new float[] { 10, 11, 9, 10.5f, 100, 600 }, new float[] { 10.5f, 12, 10, 11.5f, 50, 660 }, new float[] { 11.5f, 13, 11, 12.5f, 70, 720 }), false);

            // Asking for 2 of the 3 records returns the last two, times 660 and 720, oldest first.
            List<KLineModel> bars = processer.Read(77, 0, 2);
            Assert.Equal(new[] { 660, 720 }, bars.Select(b => b.time));
            // Float values such as 10.5 and 11.5 convert to decimal exactly.
            Assert.Equal(new[] { 10.5m, 12, 10, 11.5m }, new[] { bars[0].Open, bars[0].High, bars[0].Low, bars[0].Close });
            Assert.Equal(50, bars[0].Volume);

            var collection = new KlineSafeCollection();
            collection.Set(bars);
            // M1 bars are 60 s wide. Times 750 and 779 fall in the 720 bar, giving open 11.5, high
            // 13.5, low 11, close 12 and volume 70+4+1=75. Time 780 starts a new bar that opens at
            // 14.
            collection.ComputePrice(77, new List<PriceItemModel> { new PriceItemModel { P = 13.5m, T = 750, C = 4 }, new PriceItemModel { P = 12m, T = 779, C = 1 }, new PriceItemModel { P = 14m, T = 780, C = 2 } }, (int)PeriodType.M1);
            List<KLineModel> all = collection.GetAll();
            Assert.Equal(new[] { 660, 720, 780 }, all.Select(b => b.time));
            Assert.Equal(new[] { 11.5m, 13.5m, 11, 12m }, new[] { all[1].Open, all[1].High, all[1].Low, all[1].Close });
            Assert.Equal(75, all[1].Volume);
            Assert.Equal(14m, all[2].Open);

            // A bar of a later five-minute period starts a candle; one of the same period merges.
            var listed = new KlineSafeCollection();
            listed.Set(processer.Read(77, 0, 2));
            // With M5, time 960 falls in the period starting at 900, so a new candle opens after
            // 720. Time 1000 is in the same period and merges: open 15, high 17, low 14, close 14,
            // volume 3+2=5.
            listed.ComputeList(77, new List<KLineModel> { new KLineModel { time = 960, Open = 15, High = 16, Low = 15, Close = 16, Volume = 3 } }, (int)PeriodType.M5);
            listed.ComputeList(77, new List<KLineModel> { new KLineModel { time = 1000, Open = 16, High = 17, Low = 14, Close = 14, Volume = 2 } }, (int)PeriodType.M5);
            List<KLineModel> five = listed.GetAll();
            Assert.Equal(new[] { 660, 720, 900 }, five.Select(b => b.time));
            Assert.Equal(new[] { 15m, 17, 14, 14 }, new[] { five[2].Open, five[2].High, five[2].Low, five[2].Close });
            Assert.Equal(5, five[2].Volume);
            // Removes the cache file so this id starts from nothing on the next run.
            File.Delete(path);
        }

        [Fact]
        public void KLineCache_OverwriteWithShorterDownloadDropsOldRecords()
        {
            var processer = new KLineProcesser();
            Directory.CreateDirectory(global.DataCachPath);
            string path = string.Format(@"{0}\{1}_{2}.dat", global.DataCachPath, 78, 0);
            File.Delete(path);
            processer.Write(path, 78, 0, Records(new float[] { 10, 11, 9, 10.5f, 100, 600 }, new float[] { 10.5f, 12, 10, 11.5f, 50, 660 }), false);
            // The second write holds one record and replaces the whole file, so reading up to 10
            // records gives only time 1200.
            processer.Write(path, 78, 0, Records(new float[] { 20, 21, 19, 20.5f, 30, 1200 }), false);

            Assert.Equal(new[] { 1200 }, processer.Read(78, 0, 10).Select(b => b.time));
            File.Delete(path);
        }
    }
}
