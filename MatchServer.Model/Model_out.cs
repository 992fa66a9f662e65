/*
 * Defines the JSON output models and input parameter models the match server exchanges, each
 * output model serializing its public members through Json.NET in ToJson. ProductModel_out holds
 * the live market state of one product. Its notice methods (the TradeNotice overloads,
 * TradeNoticeNew, PriceChange, DeputeChange and ModifyProductDetail) write price, volume,
 * order-book, tick and one-minute bar data into it. The Get methods and Clone hand out copies of
 * its lists, and Clear resets the intraday figures and carries the last price into TW_Close. Every
 * method that reads or writes those private lists locks on the instance itself, so copying and
 * changing never overlap, and because the lists are private, ToJson leaves them out of the JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Galnelix.Framework.WinFormMVC;
using MatchServer.Model.Notices;
using Galnelix.Framework.WinFormMVC.Foundation;

namespace MatchServer.Model
{
    /// <summary>
    /// 取货
    /// </summary>
    public class PickUpModel_out : ModelOutBase
    {
        /// <summary>
        /// Times in this model are carried as text, unlike MoneyOutModel_out which uses DateTime,
        /// so Json.NET writes them exactly as they were set.
        /// </summary>
        public int Id { get; set; }
        public string No { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string WarehouseName { get; set; }
        public int Count { get; set; }
        public string PickUpTime { set; get; }
        public string Status { get; set; }
        public string Note { get; set; }
        public string SysCreateTime { set; get; }

        /// <summary>
        /// Json.NET with default settings serializes every public property of the instance, so any
        /// property added to the class also appears in the output.
        /// </summary>
        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }


    /// <summary>
    /// 用户持仓
    /// </summary>
    public class PositionModel_out : ModelOutBase
    {
        /// <summary>
        /// 用户持仓表Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 商品代码
        /// </summary>
        public string ProductCode { set; get; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName { set; get; }
        /// <summary>
        /// 未出仓冻结数量
        /// </summary>
        public int Count { set; get; }
        /// <summary>
        /// 总持仓数量（包含冻结数量）
        /// </summary>
        public int AllCount { set; get; }
        /// <summary>
        /// 商品Id 暂时无用
        /// </summary>
        public int ProductId { get; set; }
        /// <summary>
        /// 持仓均价
        /// </summary>
        public string AvgPrice { set; get; }
        /// <summary>
        /// 持仓盈亏
        /// </summary>
        public string HoldProfit { set; get; }
        /// <summary>
        /// 盈亏率
        /// </summary>
        public string ProfitRate { set; get; }
        /// <summary>
        /// 市值
        /// </summary>
        public string MarketValue { set; get; }
        /// <summary>
        /// json
        /// </summary>
        /// <returns></returns>
        public override string ToJson()
        {
            // The price and profit figures are strings here, so they are written to JSON as
            // already formatted text rather than as numbers.
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// 提现
    /// </summary>
    public class MoneyOutModel_out : ModelOutBase
    {
        /// <summary>
        /// 提现表Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 银行名称
        /// </summary>
        public string BankName { set; get; }
        /// <summary>
        /// 银行分行
        /// </summary>
        public string BankDetail { set; get; }
        /// <summary>
        /// 银行帐户姓名
        /// </summary>
        public string BankUserName { set; get; }
        /// <summary>
        /// 银行帐户
        /// </summary>
        public string BankCard { set; get; }
        /// <summary>
        /// 提现金额
        /// </summary>
        public decimal Money { set; get; }
        /// <summary>
        /// 提现状态
        /// </summary>
        public string Status { set; get; }
        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime FinishTime { set; get; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Note { set; get; }
        /// <summary>
        /// 申请时间
        /// </summary>
        public DateTime SysCreateTime { set; get; }
        /// <summary>
        /// 提现商家
        /// </summary>
        public string Merchant { set; get; }
        /// <summary>
        /// json
        /// </summary>
        /// <returns></returns>
        public override string ToJson()
        {
            // FinishTime and SysCreateTime are DateTime values, so Json.NET writes them in its
            // default date format; a FinishTime that was never set is written as
            // DateTime.MinValue.
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// 资金记录
    /// </summary>
    public class MoneyLogModel_out : ModelOutBase
    {
        /// <summary>
        /// 资金记录Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 操作前金额
        /// </summary>
        public decimal LastMoney { set; get; }
        /// <summary>
        /// 操作金额
        /// </summary>
        public decimal Money { set; get; }
        /// <summary>
        /// 剩余金额
        /// </summary>
        public decimal NewMoney { set; get; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Note { set; get; }
        /// <summary>
        /// 操作ip
        /// </summary>
        public string IP { set; get; }
        /// <summary>
        /// 记录时间
        /// </summary>
        public DateTime SysCreateTime { set; get; }
        /// <summary>
        /// json
        /// </summary>
        /// <returns></returns>
        public override string ToJson()
        {
            // The three amounts are written exactly as stored; this class derives none of them
            // from the others.
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// 修改个人登录密码接口参数
    /// </summary>
    public class ModifySelfPasswordModel_in : ModelInBase
    {
        /// <summary>
        /// 旧密码
        /// </summary>
        [DisplayName("旧密码")]
        [Required]
        public string OldPassword { set; get; }
        /// <summary>
        /// 新密码
        /// </summary>
        [Required]
        [DisplayName("新密码")]
        [MinLength(5, "不能少于5个字符")]
        [MaxLength(20, "不能多于20个字符")]
        public string Password { set; get; }
        /// <summary>
        /// 确认新密码
        /// </summary>
        [Required(ErrorMessage = "确认新密码不能为空")]
        [EqualWith("Password", "确认新密码和新密码不一致")]
        public string Password2 { set; get; }
    }

    /// <summary>
    /// Wraps one page of results of any output model type T. EntityCollection is a public field,
    /// not a property; Json.NET serializes public fields by default, so the list is included in
    /// ToJson. It starts empty rather than null, so callers can add to it directly.
    /// </summary>
    public class PageResultModel_out<T> : ModelOutBase where T : ModelOutBase
    {
        /// <summary>
        /// 查询总金额
        /// </summary>
        public decimal AllMoney { get; set; }
        /// <summary>
        /// 总数
        /// </summary>
        public int AllCount { get; set; }
        /// <summary>
        /// 总页数
        /// </summary>
        public int AllPage { get; set; }
        /// <summary>
        /// 当前页数
        /// </summary>
        public int Page { get; set; }
        /// <summary>
        /// 每页条数
        /// </summary>
        public int PageSize { get; set; }
        /// <summary>
        /// 当前搜索结果列表
        /// </summary>
        public List<T> EntityCollection = new List<T>();

        /// <summary>
        /// Each item in EntityCollection is serialized by Json.NET's own reflection over its public
        /// members, not by calling the item's ToJson override.
        /// </summary>
        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// 商品分类
    /// </summary>
    public class ProductCategoryModel_out : ModelOutBase
    {
        /// <summary>
        /// 商品分类Id
        /// </summary>
        public int Id { set; get; }
        /// <summary>
        /// 商品分类名
        /// </summary>
        public string Name { set; get; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Note { set; get; }

        /// <summary>
        /// Writes Id, Name and Note, the only public members of this class.
        /// </summary>
        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
    /// <summary>
    /// 我的记录
    /// </summary>
    public class MyLogModel_out : ModelOutBase
    {
        /// <summary>
        /// ip
        /// </summary>
        public string IP { get; set; }
        /// <summary>
        /// 省份
        /// </summary>
        public string Province { get; set; }
        /// <summary>
        /// 城市
        /// </summary>
        public string City { get; set; }
        /// <summary>
        /// 操作人ID（账户Id）
        /// </summary>
        public int OperatorId { set; get; }
        /// <summary>
        /// 操作人姓名
        /// </summary>
        public string OperatorName { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Note { get; set; }
        /// <summary>
        /// 增加时间
        /// </summary>
        public DateTime SysCreateTime { get; set; }

        /// <summary>
        /// OperatorId is written as a number and SysCreateTime in Json.NET's default date format.
        /// </summary>
        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// 商品
    /// </summary>
    public class ProductModel_out : ModelOutBase, ICloneable
    {
        #region 字段
        /// <summary>
        /// Backing fields for the rounded price properties. The notice methods assign open directly
        /// rather than through Open, so open holds the notice price exactly as passed.
        /// </summary>
        decimal open;           //当日开盘
        /// <summary>
        /// Written only through the Price setter, so it is always rounded to two places, half away
        /// from zero: 10.125 becomes 10.13.
        /// </summary>
        decimal price;
        /// <summary>
        /// 前日收盘
        /// </summary>
        decimal tw_close;

        /// <summary>
        /// Also read by LastPrice as its last fallback, and by Clear(decimal) when no previous
        /// close is given.
        /// </summary>
        decimal ipoprice;
        decimal _IPOTopRate;
        /// <summary>
        /// Like the other rounded backing fields, these two are set only through setters that use
        /// two-place AwayFromZero rounding.
        /// </summary>
        decimal _IPOBottomRate;
        /// <summary>
        /// 买1价
        /// </summary>
        public decimal _BuyFirstPrice;
        /// <summary>
        /// _SellFirstPrice is private while _BuyFirstPrice above is public, so Json.NET writes the
        /// buy value twice (as _BuyFirstPrice and as BuyFirstPrice) and the sell value only once.
        /// </summary>
        decimal _SellFirstPrice;
        /// <summary>
        /// Cache for the LastPrice getter; 0 means it has not been set or filled in yet.
        /// </summary>
        decimal lastPrice;
        //买
        List<DeputeModels> BuyDeputeList = new List<DeputeModels>();
        //卖
        List<DeputeModels> SellDeputeList = new List<DeputeModels>();
        //TICK队列
        List<TickModel> TickQueue = new List<TickModel>();
        //K线缓存
        List<KLineModel> cacheKline = new List<KLineModel>();

        #endregion
        /// <summary>
        /// 商品Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 商品分类Id
        /// </summary>
        public int CategoryId { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 商品代码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 商品交易状态
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// 商品交易时间段状态
        /// </summary>
        public int TradeStatus { get; set; }
        /// <summary>
        /// 买入手续费
        /// </summary>
        public decimal BuyCharge { get; set; }
        /// <summary>
        /// 买入手续费，最低低价 1克
        /// </summary>
        public decimal BuyChargeMin { get; set; }
        /// <summary>
        /// 卖出手续费
        /// </summary>
        public decimal SellCharge { get; set; }
        /// <summary>
        /// 卖出手续费，最低价1克
        /// </summary>
        public decimal SellChargeMin { get; set; }
        /// <summary>
        /// 每笔最小买卖数量
        /// </summary>
        public int PerMinTradeCount { get; set; }
        /// <summary>
        /// 每笔最大买卖数量
        /// </summary>
        public int PerMaxTradeCount { get; set; }
        /// <summary>
        /// 商品总数
        /// </summary>
        public int AllCount { get; set; }
        /// <summary>
        /// 已发行
        /// </summary>
        public int HasPostCount { get; set; }
        /// <summary>
        /// 涨幅
        /// </summary>
        public decimal TopRate { get; set; }
        /// <summary>
        /// 跌幅
        /// </summary>
        public decimal BottomRate { get; set; }
        /// <summary>
        /// 每克计算积分数
        /// </summary>
        public decimal PerCountJifen { get; set; }
        /// <summary>
        /// 商品交易后N日内不能出仓
        /// </summary>
        public int TradeAfterDays { get; set; }
        /// <summary>
        /// 商品F10
        /// </summary>
        public string F10Url { get; set; }
        /// <summary>
        /// 开盘价
        /// </summary>
        public decimal Open { get { return open; } set { open = Math.Round(value, 2, MidpointRounding.AwayFromZero); } }
        /// <summary>
        /// 今日成交笔数
        /// </summary>
        public int DayAllTrade { get; set; }

        /// <summary>
        /// 当前价
        /// </summary>
        public decimal Price { get { return price; } set { price = Math.Round(value, 2, MidpointRounding.AwayFromZero); } }
        /// <summary>
        /// 前日收盘
        /// </summary>
        public decimal TW_Close { get { return tw_close; } set { tw_close = Math.Round(value, 2, MidpointRounding.AwayFromZero); } }
        /// <summary>
        /// 发行价
        /// </summary>
        public decimal IPOPrice { get { return ipoprice; } set { ipoprice = Math.Round(value, 2, MidpointRounding.AwayFromZero); } }
        /// <summary>
        /// 当日最高价
        /// </summary>
        public decimal MaxPrice { get; set; }
        /// <summary>
        /// 当日最低价
        /// </summary>
        public decimal MinPrice { get; set; }
        /// <summary>
        /// 涨停(马上发行价不变，所以暂时用现在的)
        /// </summary>
        public decimal IPOTopRate { get { return _IPOTopRate; } set { _IPOTopRate = Math.Round(value, 2, MidpointRounding.AwayFromZero); } }
        /// <summary>
        /// 跌停(马上发行价不变，所以暂时用现在的)
        /// </summary>
        public decimal IPOBottomRate { get { return _IPOBottomRate; } set { _IPOBottomRate = Math.Round(value, 2, MidpointRounding.AwayFromZero); } }

        /// <summary>
        /// 当日总成交金额
        /// </summary>
        public decimal AllMoney { get; set; }
        /// <summary>
        /// 当前总成交金额
        /// </summary>
        public decimal NowMoney { get; set; }
        /// <summary>
        /// 当前总成交量
        /// </summary>
        public int NowCount { get; set; }
        /// <summary>
        /// 当前买盘总委托量
        /// </summary>
        public int DeputeBCount { get; set; }
        /// <summary>
        /// 当前卖盘总委托量
        /// </summary>
        public int DeputeSCount { get; set; }
        /// <summary>
        /// 当前买盘成交个数
        /// </summary>
        public int BuyVolume { get; set; }
        /// <summary>
        /// 当前卖盘成交个数
        /// </summary>
        public int SellVolume { get; set; }
        /// <summary>
        /// 买1价
        /// </summary>
        public decimal BuyFirstPrice { get { return _BuyFirstPrice; } set { _BuyFirstPrice = Math.Round(value, 2, MidpointRounding.AwayFromZero); } }
        /// <summary>
        /// 买1数量
        /// </summary>
        public int BuyFirstCount { get; set; }
        /// <summary>
        /// 卖1价
        /// </summary>
        public decimal SellFirstPrice { get { return _SellFirstPrice; } set { _SellFirstPrice = Math.Round(value, 2, MidpointRounding.AwayFromZero); } }
        /// <summary>
        /// 卖1数量
        /// </summary>
        public int SellFirstCount { get; set; }
        /// <summary>
        /// 刷新时间(unix时间格式)
        /// </summary>
        public uint RefreshTime { get; set; }
        /// <summary>
        /// 刷新时间
        /// </summary>
        public DateTime RefreshTime2 { get; set; }

        /// <summary>
        /// 为了方便使用
        /// </summary>
        public int LastSendTime { get; set; }

        /// <summary>
        /// When nothing is cached, the getter picks tw_close, or ipoprice if tw_close is also 0,
        /// and stores that choice. Example: with tw_close 0 and ipoprice 8.00 it returns 8.00 and
        /// keeps it, so a later TW_Close of 9.00 is not seen until LastPrice is set. Neither Clear
        /// overload resets it.
        /// </summary>
        public decimal LastPrice { get { if (lastPrice == 0) { if (tw_close == 0) { lastPrice = ipoprice; } else { lastPrice = tw_close; } } return lastPrice; } set { lastPrice = value; } }

        public override string ToJson()
        {
            // Only public members are written, so the private order-book, tick and bar lists are
            // absent. The LastPrice getter runs during serialization and may store its fallback in
            // lastPrice.
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// 当前买委托队列
        /// </summary>
        /// <returns></returns>
        public List<DeputeModels> GetBuyList()
        {
            // Builds new DeputeModels that copy Count and Price, so callers can change or keep the
            // result without touching the stored book, and the notice methods can replace the
            // stored list meanwhile.
            List<DeputeModels> list = new List<DeputeModels>();
            // Locking on the instance makes the copy wait for any notice method that is replacing
            // or clearing the list, because those methods take the same lock.
            lock (this)
                foreach (var item in BuyDeputeList)
                {
                    list.Add(new DeputeModels { Count = item.Count, Price = item.Price });
                }
            return list;
        }

        /// <summary>
        /// 当前卖委托队列
        /// </summary>
        /// <returns></returns>
        public List<DeputeModels> GetSellList()
        {
            // Same copy under the same lock as GetBuyList, for the sell side.
            List<DeputeModels> list = new List<DeputeModels>();
            lock (this)
                foreach (var item in SellDeputeList)
                {
                    list.Add(new DeputeModels { Price = item.Price, Count = item.Count });
                }
            return list;
        }
        /// <summary>
        /// 返回当前Tick
        /// </summary>
        /// <returns></returns>
        public List<TickModel> GetTickList()
        {
            // Copies every tick in stored queue order, each as a new TickModel with Count,
            // DateTime, Price and Type.
            List<TickModel> list = new List<TickModel>();
            lock (this)
            {
                for (int i = 0; i < TickQueue.Count; i++)
                {
                    var tick = TickQueue[i];
                    TickModel model = new TickModel();
                    model.Count = tick.Count;
                    model.DateTime = tick.DateTime;
                    model.Price = tick.Price;
                    model.Type = tick.Type;
                    list.Add(model);
                }
            }
            return list;
        }

        /// <summary>
        /// 根据时间返回Tick队列
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public List<TickModel> GetTickList(string time)
        {
            // The cutoff is today's date joined with the given time of day, so "14:30" means today
            // at 14:30. DateTime.Parse throws FormatException if the text cannot be read, and this
            // happens before any tick is copied.
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            DateTime cutoff = DateTime.Parse(today + " " + time);
            List<TickModel> list = new List<TickModel>();
            lock (this)
            {
                // Walks from index 0, the newest tick, and stops at the first tick earlier than the
                // cutoff. The result keeps the queue order, newest first.
                for (int i = 0; i < TickQueue.Count; i++)
                {
                    TickModel model = TickQueue[i];
                    // Each tick's stored time is read the same way against today's date, so ticks
                    // are compared by time of day only. A tick that cannot be parsed throws, and
                    // the lock statement releases the lock.
                    DateTime tickTime = DateTime.Parse(today + " " + model.DateTime);
                    if (tickTime < cutoff)
                    {
                        break;
                    }
                    list.Add(new TickModel
                    {
                        Count = model.Count,
                        DateTime = model.DateTime,
                        Price = model.Price,
                        Type = model.Type
                    });
                }
            }
            return list;
        }

        /// <summary>
        /// 加入Tick队列
        /// </summary>
        /// <param name="model"></param>
        public void AddTickToQueue(TickModel model)
        {
            // Appends at the end of the queue, which the notice methods fill from the front. The
            // tick is stored as given, not copied, and no trim to 50 is done here.
            lock (this)
            { TickQueue.Add(model); }
        }

        /// <summary>
        /// 当前K线信息
        /// </summary>
        /// <returns></returns>
        public List<KLineModel> GetKLine()
        {
            // The cache holds at most one bar, because the notice methods clear it before adding a
            // new one, so the result has zero or one items.
            var list = new List<KLineModel>();
            lock (this)
                foreach (KLineModel model in cacheKline)
                {
                    list.Add(new KLineModel
                    {
                        Volume = model.Volume,
                        time = model.time,
                        Open = model.Open,
                        Low = model.Low,
                        High = model.High,
                        Close = model.Close
                    });
                }
            return list;
        }

        /// <summary>
        /// 通知实时行情(通知一)
        /// </summary>
        /// <param name="price"></param>
        /// <param name="allMoney"></param>
        /// <param name="allCount"></param>
        /// <param name="maxPrice"></param>
        /// <param name="minPrice"></param>
        /// <param name="nowMoney"></param>
        /// <param name="nowCount"></param>
        /// <param name="bSuccCount"></param>
        /// <param name="sSuccCount"></param>
        /// <param name="deputeBCount"></param>
        /// <param name="deputeSCount"></param>
        /// <param name="buyDeputeList"></param>
        /// <param name="sellDeputeList"></param>
        /// <param name="ticksList"></param>
        /// <param name="time"></param>
        /// <param name="volume"></param>
        /// <returns></returns>
        public Boolean TradeNotice(decimal price, decimal allMoney, int allCount,
            decimal maxPrice, decimal minPrice, decimal nowMoney, int nowCount, int bSuccCount, int sSuccCount, int deputeBCount,
            int deputeSCount, List<DeputeModels> buyDeputeList, List<DeputeModels> sellDeputeList, List<TickModel> ticksList, int time,int volume)
        {
            // hadBar reports whether a bar was already cached before this notice, whether that bar
            // is then updated or replaced. It stays false when price is 0 or less, or when the
            // cache was empty.
            Boolean hadBar = false;
            lock (this)
            {
                // DayAllTrade is tested before it is overwritten below, so open takes this
                // notice's price when no open price or no trades have been recorded so far. After
                // Clear both are 0, so the first notice sets open.
                if (open == 0 || DayAllTrade == 0)
                {
                    open = price;
                }
                // Rounds the seconds timestamp down to the start of its minute for bar grouping:
                // 1000 becomes 960, and every time from 960 to 1019 shares one bar.
                time = (time / 60) * 60;
                // These totals are taken from the notice as absolute values and replace what was
                // stored, unlike TradeNoticeNew, which adds to them.
                AllMoney = allMoney;
                DayAllTrade = allCount;
                NowMoney = nowMoney;
                NowCount = nowCount;
                BuyVolume = bSuccCount;
                SellVolume = sSuccCount;
                // The caller's list objects are stored as they are, not copied, so later changes
                // the caller makes to them show up here; the Get methods hand out copies.
                BuyDeputeList = buyDeputeList;
                SellDeputeList = sellDeputeList;
                DeputeSCount = deputeSCount;
                DeputeBCount = deputeBCount;

                // 0 means no high or low yet today, so the first price starts the range. The
                // maxPrice and minPrice arguments are not used here; only the price of each notice
                // widens the range. A notice with price 0 (no trade) leaves the range and the
                // price as they were.
                if (price > 0)
                {
                    if (MaxPrice == 0) { MaxPrice = price; } else { MaxPrice = Math.Max(MaxPrice, price); }
                    if (MinPrice == 0) { MinPrice = price; } else { MinPrice = Math.Min(MinPrice, price); }

                    Price = price;
                }
                RefreshTime2 = DateTime.Now;

                // Only the best price is refreshed here, not BuyFirstCount or SellFirstCount. An
                // empty list leaves the previous best price in place.
                if (buyDeputeList.Count > 0)
                {
                    BuyFirstPrice = buyDeputeList[0].Price;
                }
                if (sellDeputeList.Count > 0)
                {
                    SellFirstPrice = sellDeputeList[0].Price;
                }
                // The batch is placed in front of the existing ticks, keeping its own order.
                // Trimming starts only above 70 and cuts back to 50: 48 stored plus 25 new gives
                // 73, so the last 23 are dropped, leaving the 25 new ticks and the 25 that came
                // after them.
                TickQueue.InsertRange(0, ticksList);
                if (TickQueue.Count > 70)
                    TickQueue.RemoveRange(50, TickQueue.Count - 50);

                //K线统计
                if (price > 0)
                {
                    // newBar stays true when a new bar has to be started, either because the cache is
                    // empty or because the minute has changed.
                    Boolean newBar = true;
                    // The last bar is updated only when its minute equals this notice's minute.
                    // Any other minute, later or earlier, falls through to starting a new bar.
                    if (cacheKline.Count > 0)
                    {
                        var lastBar = cacheKline[cacheKline.Count - 1];
                        if (lastBar.time == time)
                        {
                            lastBar.Close = price;
                            lastBar.High = Math.Max(price, lastBar.High);
                            lastBar.Low = Math.Min(price, lastBar.Low);
                            // The bar's volume grows by the volume argument, not by allCount.
                            lastBar.Volume = lastBar.Volume + volume;
                            newBar = false;
                        }
                        hadBar = true;
                    }

                    if (newBar)
                    {
                        // Clearing before adding keeps only the current minute's bar, so the
                        // finished bar is dropped from the cache; the true hadBar tells the caller
                        // that one existed.
                        cacheKline.Clear();
                        cacheKline.Add(new KLineModel { Low = price, High = price, Close = price, time = time, Open = price, Volume = volume });
                    }
                }
            }
            return hadBar;
        }

        /// <summary>
        /// 通知实时行情(通知一)
        /// </summary>
        /// <returns></returns>
        public Boolean TradeNoticeNew(decimal price, decimal allMoney, int allCount,
            decimal maxPrice, decimal minPrice, decimal nowMoney, int nowCount, int bSuccCount, int sSuccCount, int deputeBCount,
            int deputeSCount, List<DeputeModels> buyDeputeList, List<DeputeModels> sellDeputeList, List<TickModel> ticksList, int time)
        {
            // Follows the same flow as the TradeNotice with a volume argument, but the totals
            // accumulate, the high and low come from the maxPrice and minPrice arguments, the best
            // count is kept too, and the bar volume is allCount.
            Boolean hadBar = false;
            // Rounded before the lock is taken; the rounded value is also what RefreshTime
            // receives below.
            time = (time / 60) * 60;
            lock (this)
            {
                // With a price of 0 or less, nothing about the trade is recorded: open, price,
                // totals, high and low stay as they were, while the order book below is still
                // replaced.
                if (price > 0)
                {
                    // On the first priced notice, open, MaxPrice and MinPrice all start at this
                    // price, and the Math.Max and Math.Min calls then compare against it. For
                    // example, price 10.20 with maxPrice 10.50 leaves MaxPrice at 10.50.
                    if (open == 0 || DayAllTrade == 0)
                    {
                        open = price;
                        MaxPrice = price;
                        MinPrice = price;
                    }
                    Price = price;
                    // AllMoney and DayAllTrade add this notice's amounts to the running day
                    // totals, so a notice delivered twice is counted twice. Clear sets both back
                    // to 0.
                    AllMoney += allMoney;
                    MaxPrice = Math.Max(MaxPrice, maxPrice);
                    MinPrice = Math.Min(MinPrice, minPrice);
                    NowMoney = nowMoney;
                    NowCount = nowCount;
                    DayAllTrade += allCount;
                }
                // RefreshTime holds the minute-rounded notice time, while RefreshTime2 is taken
                // from the local clock.
                RefreshTime = (uint)time;
                RefreshTime2 = DateTime.Now;
                BuyVolume = bSuccCount;
                SellVolume = sSuccCount;
                BuyDeputeList = buyDeputeList;
                SellDeputeList = sellDeputeList;
                DeputeSCount = deputeSCount;
                DeputeBCount = deputeBCount;
                // An empty side sets its best price and best count to 0, so an empty book shows no
                // best level.
                if (buyDeputeList.Count > 0)
                {
                    BuyFirstCount = buyDeputeList[0].Count;
                    BuyFirstPrice = buyDeputeList[0].Price;
                }
                else
                {
                    BuyFirstCount = 0;
                    BuyFirstPrice = 0;
                }
                if (sellDeputeList.Count > 0)
                {
                    SellFirstCount = sellDeputeList[0].Count;
                    SellFirstPrice = sellDeputeList[0].Price;
                }
                else
                {
                    SellFirstCount = 0;
                    SellFirstPrice = 0;
                }

                // Same front insert and trim from above 70 down to 50 as in TradeNotice.
                TickQueue.InsertRange(0, ticksList);
                if (TickQueue.Count > 70)
                    TickQueue.RemoveRange(50, TickQueue.Count - 50);

                //K线统计
                if (price > 0)
                {
                    Boolean newBar = true;
                    if (cacheKline.Count > 0)
                    {
                        var lastBar = cacheKline[cacheKline.Count - 1];
                        if (lastBar.time == time)
                        {
                            lastBar.Close = price;
                            lastBar.High = Math.Max(price, lastBar.High);
                            lastBar.Low = Math.Min(price, lastBar.Low);
                            // The bar volume uses allCount, the same count that was added to
                            // DayAllTrade above.
                            lastBar.Volume = lastBar.Volume + allCount;
                            newBar = false;
                        }
                        hadBar = true;
                    }

                    if (newBar)
                    {
                        cacheKline.Clear();
                        cacheKline.Add(new KLineModel { Low = price, High = price, Close = price, time = time, Open = price, Volume = allCount });
                    }
                }
            }
            return hadBar;
        }

        /// <summary>
        /// 通知实时行情(通知二)
        /// </summary>
        public void TradeNotice(decimal price, decimal allMoney, int allCount,
            decimal maxPrice, decimal minPrice, decimal nowMoney, int nowCount, int bSuccCount, int sSuccCount, int deputeBCount,
            int deputeSCount, List<DeputeModels> buyDeputeList, List<DeputeModels> sellDeputeList, int time)
        {
            // Takes every figure from the notice as a full snapshot: the high, low and totals are
            // overwritten, ticks and bars are not touched, and Price is set even when it is 0.
            lock (this)
            {
                Price = price;
                // Price is assigned first, so open takes this notice's price exactly as passed
                // when no open price or no trades have been recorded.
                if (open == 0 || DayAllTrade == 0)
                {
                    open = price;
                }
                AllMoney = allMoney;
                DayAllTrade = allCount;
                MaxPrice = maxPrice;
                MinPrice = minPrice;
                NowMoney = nowMoney;
                NowCount = nowCount;
                BuyVolume = bSuccCount;
                SellVolume = sSuccCount;
                BuyDeputeList = buyDeputeList;
                SellDeputeList = sellDeputeList;
                DeputeSCount = deputeSCount;
                DeputeBCount = deputeBCount;
                // RefreshTime keeps the raw seconds, not rounded to the minute, and RefreshTime2
                // is the same instant converted to local time by UnixToTime.
                RefreshTime = (uint)time;
                RefreshTime2 = UnixToTime(time);
                if (buyDeputeList.Count > 0)
                {
                    BuyFirstPrice = buyDeputeList[0].Price;
                }
                if (sellDeputeList.Count > 0)
                {
                    SellFirstPrice = sellDeputeList[0].Price;
                }
            }
        }
        /// <summary>
        /// 价格变化
        /// </summary>
        /// <param name="price"></param>
        /// <param name="count"></param>
        /// <param name="buyDeputeList"></param>
        /// <param name="sellDeputeList"></param>
        /// <param name="ticksList"></param>
        public void PriceChange(decimal price, int count, List<DeputeModels> buyDeputeList, List<DeputeModels> sellDeputeList, List<TickModel> ticksList)
        {
            // Moves the price and adds a trade count. The high, low, money totals and bars are
            // left unchanged.
            lock (this)
            {
                // DayAllTrade is read before the count is added, so the notice that takes it from
                // 0 to, say, 3 is the one that sets open.
                if (open == 0 || DayAllTrade == 0)
                {
                    open = price;
                }
                Price = price;
                DayAllTrade = DayAllTrade + count;
                BuyDeputeList = buyDeputeList;
                SellDeputeList = sellDeputeList;
                RefreshTime2 = DateTime.Now;
                if (buyDeputeList.Count > 0)
                {
                    BuyFirstPrice = buyDeputeList[0].Price;
                }
                if (sellDeputeList.Count > 0)
                {
                    SellFirstPrice = sellDeputeList[0].Price;
                }
                // Same front insert and trim from above 70 down to 50 as in the notice methods.
                TickQueue.InsertRange(0, ticksList);
                if (TickQueue.Count > 70)
                    TickQueue.RemoveRange(50, TickQueue.Count - 50);
            }
        }
        /// <summary>
        /// 委托变化
        /// </summary>
        /// <param name="buyDeputeList"></param>
        /// <param name="sellDeputeList"></param>
        public void DeputeChange(int deputeBCount, int deputeSCount, List<DeputeModels> buyDeputeList, List<DeputeModels> sellDeputeList)
        {
            // Replaces only the order book and its totals; price, ticks and bars are untouched.
            // Unlike TradeNotice, the best count is refreshed along with the best price, and an
            // empty side is reset to 0.
            lock (this)
            {
                DeputeBCount = deputeBCount;
                DeputeSCount = deputeSCount;
                BuyDeputeList = buyDeputeList;
                SellDeputeList = sellDeputeList;
                if (buyDeputeList.Count > 0)
                {
                    BuyFirstPrice = buyDeputeList[0].Price;
                    BuyFirstCount = buyDeputeList[0].Count;
                }
                else
                {
                    BuyFirstPrice = 0;
                    BuyFirstCount = 0;
                }
                if (sellDeputeList.Count > 0)
                {
                    SellFirstPrice = sellDeputeList[0].Price;
                    SellFirstCount = sellDeputeList[0].Count;
                }
                else
                {
                    SellFirstCount = 0;
                    SellFirstPrice = 0;
                }
            }
        }

        /// <summary>
        /// Resets the intraday figures under the lock. cacheKline, lastPrice and the descriptive
        /// properties such as Status and the fees are not touched, so LastPrice keeps returning
        /// whatever it cached before.
        /// </summary>
        public void Clear()
        {
            lock (this)
            {
                BuyDeputeList.Clear();
                SellDeputeList.Clear();
                TickQueue.Clear();
                open = 0;
                DayAllTrade = 0;
                // The current price becomes the previous close only if one was set; when Price is
                // 0, TW_Close keeps its old value. For example, Price 10.35 gives TW_Close 10.35
                // and then Price 0.
                if (Price != 0)
                {
                    TW_Close = Price;
                }
                Price = 0;
                BuyFirstPrice = 0;
                SellFirstPrice = 0;
                AllMoney = 0;
                MaxPrice = 0;
                MinPrice = 0;
                NowMoney = 0;
                NowCount = 0;
                DeputeBCount = 0;
                DeputeSCount = 0;
                SellVolume = 0;
                BuyVolume = 0;
                // RefreshTime comes from the local clock through TimeToUnix, and RefreshTime2 from
                // the same clock read again.
                RefreshTime = TimeToUnix(DateTime.Now);
                RefreshTime2 = DateTime.Now;
            }
        }
        /// <summary>
        /// Performs the same reset as Clear(), but the previous close comes from the argument
        /// instead of from the current price.
        /// </summary>
        public void Clear(decimal tw)
        {
            lock (this)
            {
                BuyDeputeList.Clear();
                SellDeputeList.Clear();
                TickQueue.Clear();
                open = 0;
                DayAllTrade = 0;
                // A nonzero tw is rounded through TW_Close. A tw of 0 falls back to the issue
                // price, so Clear(0) with IPOPrice 8.00 sets the previous close to 8.00. The
                // backing field is written directly in that case, and IPOPrice is already rounded
                // by its setter.
                if (tw != 0)
                {
                    TW_Close = tw;
                }
                else
                {
                    tw_close = IPOPrice;
                }
                Price = 0;
                BuyFirstPrice = 0;
                SellFirstPrice = 0;
                AllMoney = 0;
                MaxPrice = 0;
                MinPrice = 0;
                NowMoney = 0;
                NowCount = 0;
                DeputeBCount = 0;
                DeputeSCount = 0;
                SellVolume = 0;
                BuyVolume = 0;
                RefreshTime = TimeToUnix(DateTime.Now);
                RefreshTime2 = DateTime.Now;
            }

        }

        /// <summary>
        /// Loads a product snapshot from a details notice. With isInit, the tick queue is rebuilt
        /// from the notice; otherwise the notice ticks are appended after the existing ones. The
        /// order book is always cleared and rebuilt from BL and SL.
        /// </summary>
        public void ModifyProductDetail(ProductDetailsNotice details, Boolean isInit)
        {
            lock (this)
            {
                // Any exception is caught and ignored, so a failure partway, for example a null
                // list in details, leaves the lists holding whatever was added before it, and the
                // method returns normally.
                try
                {
                    if (isInit)
                    {
                        this.TickQueue.Clear();
                    }
                    BuyDeputeList.Clear();
                    SellDeputeList.Clear();
                    if (isInit)
                    {
                        // Inserting each tick at index 0 reverses the notice order: TL items A, B,
                        // C end up stored as C, B, A.
                        foreach (TickNotice tickinfo in details.TL)
                        {
                            this.TickQueue.Insert(0, new TickModel { Count = tickinfo.C, DateTime = tickinfo.T, Price = tickinfo.P, Type = tickinfo.TP });
                        }
                    }
                    else
                    {
                        // Appended ticks go after the existing ones in notice order, and the queue
                        // is not trimmed here.
                        foreach (TickNotice tickinfo in details.TL)
                        {
                            this.TickQueue.Add(new TickModel { Count = tickinfo.C, DateTime = tickinfo.T, Price = tickinfo.P, Type = tickinfo.TP });
                        }
                    }
                    foreach (DeputeModel item in details.BL)
                    {
                        this.BuyDeputeList.Add(new DeputeModels { Count = item.C, Price = item.P });
                    }
                    foreach (DeputeModel item in details.SL)
                    {
                        this.SellDeputeList.Add(new DeputeModels() { Price = item.P, Count = item.C });
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// unix时间转换成日期（取机器本地时间）
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        private static System.DateTime UnixToTime(int seconds)
        {
            // The epoch is converted to local time with the machine's current time zone before the
            // seconds are added, so the result is a local clock time rather than UTC.
            return TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddSeconds(seconds);
        }
        /// <summary>
        /// 时间转换成1970年以来的秒
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private static uint TimeToUnix(DateTime time)
        {
            DateTime epoch = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            // Subtracting the same local epoch makes this the inverse of UnixToTime. The cast to
            // uint drops the fraction of a second, so 90.7 seconds past the epoch gives 90.
            return (uint)time.Subtract(epoch).TotalSeconds;
        }

        /// <summary>
        /// Returns object, as ICloneable requires, so callers cast the result back to
        /// ProductModel_out.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone shares the list references, so each list is replaced below with new
            // items. This keeps later changes to the original out of the clone. The copy is made
            // under the lock that the notice methods hold while they change the lists.
            ProductModel_out model;
            lock (this)
            {
                // MemberwiseClone copies every value field and property as it is, including the
                // rounded prices, the cached lastPrice and the time stamps; only the four lists
                // need rebuilding below.
                model = (ProductModel_out)this.MemberwiseClone();
                model.BuyDeputeList = new List<DeputeModels>();
                foreach (var item in BuyDeputeList)
                {
                    model.BuyDeputeList.Add(new DeputeModels { Count = item.Count, Price = item.Price });
                }
                model.SellDeputeList = new List<DeputeModels>();
                foreach (var item in SellDeputeList)
                {
                    model.SellDeputeList.Add(new DeputeModels { Price = item.Price, Count = item.Count });
                }
                model.TickQueue = new List<TickModel>();
                foreach (var item in TickQueue)
                {
                    model.TickQueue.Add(new TickModel { Type = item.Type, Price = item.Price, DateTime = item.DateTime, Count = item.Count });
                }
                model.cacheKline = new List<KLineModel>();
                foreach (var item in cacheKline)
                {
                    model.cacheKline.Add(new KLineModel { Close = item.Close, High = item.High, Low = item.Low, Open = item.Open, time = item.time, Volume = item.Volume });
                }
            }
            return model;
        }
    }

    /// <summary>
    /// 发行商品竞买接口参数
    /// </summary>
    public class ProductPostAskModel_in : ModelInBase
    {
        /// <summary>
        /// 发行商品id
        /// </summary>
        [Required("必选")]
        [DisplayName("发行商品")]
        public int PostId { set; get; }
        /// <summary>
        /// 竞买数量
        /// </summary>
        [DisplayName("数量")]
        [Required("必填")]
        public int Count { set; get; }
    }

    /// <summary>
    /// 发行商品竞买接口返回结果
    /// </summary>
    public class ProductPostAskModel_out : ModelOutBase
    {
        /// <summary>
        /// 是否可竞买
        /// </summary>
        public bool IsCanAsk { set; get; }
        /// <summary>
        /// 不能竞买的理由
        /// </summary>
        public string Msg { set; get; }
        /// <summary>
        /// 发行商品Id
        /// </summary>
        public int Id { set; get; }
        /// <summary>
        /// 商品名
        /// </summary>
        public string ProductName { set; get; }
        /// <summary>
        /// 商品发行总数
        /// </summary>
        public int AllCount { set; get; }
        /// <summary>
        /// 起始最小的申购克数
        /// </summary>
        public int PerMinCount { set; get; }
        /// <summary>
        /// 每笔最大申购克数
        /// </summary>
        public int PerMaxCount { set; get; }
        /// <summary>
        /// 发行价
        /// </summary>
        public decimal Price { set; get; }
        /// <summary>
        /// 是否允许取消申购
        /// </summary>
        public bool IsAllowedCancel { set; get; }
        /// <summary>
        /// 取消后最低余额
        /// </summary>
        public decimal PerMinLastMoney { set; get; }
        /// <summary>
        /// 手续费
        /// </summary>
        public decimal Charge { set; get; }
        /// <summary>
        /// 已申购的数量
        /// </summary>
        public int HasAsk { set; get; }

        public override string ToJson()
        {
            // IsCanAsk and Msg are written together with the other public properties, so one JSON
            // object carries both the ask flag and message and the offer details.
            return JsonConvert.SerializeObject(this);
        }
    }
}
