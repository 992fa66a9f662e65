/*
 * Holds a list of candles behind a lock and keeps it current from new data. Set replaces the list
 * with copies and GetAll hands out copies, so outside code never holds the stored candles;
 * ComputeList and ComputePrice change the last candle or append new ones. All four work while
 * holding lock(this), so a reader never sees a half-updated candle. Both compute methods use
 * KLineProcesser.GetStandTime to decide whether incoming data belongs to the last candle's period,
 * and for the day period they then overwrite the last candle with the day figures in
 * GlobalSingleton.ProductPoolCache when those are present.
 */
using System.Collections.Generic;
using MatchServer.Model;

namespace MatchTrader.Frame.Core
{
    /// <summary>
    /// 线安全的全局集合
    /// </summary>
    public class KlineSafeCollection
    {
        /// <summary>
        /// K线行情
        /// </summary>
        private List<KLineModel> KlineCollection = new List<KLineModel>();

        /// <summary>
        /// 全局单例
        /// </summary>
        private GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();

        /// <summary>
        /// 产品ID
        /// </summary>
        private int productId;

        /// <summary>
        /// 获取所有
        /// </summary>
        /// <returns></returns>
        public List<KLineModel> GetAll()
        {
            List<KLineModel> myList = new List<KLineModel>();

            // The lock is on the instance itself, so any other code that locks the same object
            // also blocks these methods.
            lock (this)
            {
                foreach (KLineModel myModel in KlineCollection)
                {
                    // Field-by-field copy, so the caller may change the returned candles without
                    // touching the stored list.
                    myList.Add(new KLineModel()
                    {
                        Close = myModel.Close,
                        High = myModel.High,
                        Low = myModel.Low,
                        Open = myModel.Open,
                        time = myModel.time,
                        Volume = myModel.Volume
                    });
                }
            }

            return myList;
        }

        /// <summary>
        /// start is a start index, not a count. For example, start = 10 with 50 items returns items 10
        /// through 49. A negative start throws.
        /// </summary>
        public List<KLineModel> GetAll(int start)
        {
            List<KLineModel> myList = new List<KLineModel>();

            lock (this)
            {
                for (int i = start; i < KlineCollection.Count; i++)
                {
                    KLineModel myModel = KlineCollection[i];
                    myList.Add(new KLineModel()
                    {
                        Close = myModel.Close,
                        High = myModel.High,
                        Low = myModel.Low,
                        Open = myModel.Open,
                        time = myModel.time,
                        Volume = myModel.Volume
                    });
                }
            }

            return myList;
        }

        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="list"></param>
        public void Set(List<KLineModel> list)
        {
            lock (this)
            {
                // Clearing and refilling happen under one lock, so a reader sees either the old
                // list or the whole new one. A null list throws after the clear and leaves the
                // collection empty.
                KlineCollection.Clear();

                foreach (var val in list)
                {
                    KlineCollection.Add(new KLineModel()
                    {
                        Volume = val.Volume,
                        time = val.time,
                        Open = val.Open,
                        Low = val.Low,
                        High = val.High,
                        Close = val.Close
                    });
                }
            }
        }


        /// <summary>
        /// 计算K线
        /// </summary>
        public void ComputeList(int productId, List<KLineModel> tempList, int periodIndex)
        {
            lock (this)
            {
                // The list is left untouched while it is empty, so the first candle has to come
                // from Set or ComputePrice. Only the last element of tempList is used.
                this.productId = productId;

                if (KlineCollection.Count > 0)
                {
                    KLineProcesser myProcesser = new KLineProcesser();
                    var lastK = KlineCollection[KlineCollection.Count - 1];

                    if (tempList.Count > 0)
                    {
                        var currentK = tempList[tempList.Count - 1];

                        // The stored time of the last candle is rounded again, so a stored time
                        // that is not a period start still compares correctly against the rounded
                        // new time.
                        var currentUnix = myProcesser.GetStandTime(currentK.time, periodIndex);
                        var lastUnix = myProcesser.GetStandTime(lastK.time, periodIndex);

                        // In every period a new candle is appended when the data falls in a later
                        // period than the last candle; otherwise the last candle is merged.
                        if (currentUnix > lastUnix)
                        {
                            // A new candle takes the rounded period start as its time, not the raw
                            // time of currentK.
                            lastK = new KLineModel()
                            {
                                Close = currentK.Close,
                                Volume = currentK.Volume,
                                Low = currentK.Low,
                                High = currentK.High,
                                time = currentUnix,
                                Open = currentK.Open
                            };
                            KlineCollection.Add(lastK);
                        }
                        else
                        {
                            // Merging keeps the last candle's Open and time: last H 10, L 9, V 5
                            // merged with current H 10.5, L 9.2, V 3 gives H 10.5, L 9, V 8 and
                            // the current Close.
                            lastK.Close = currentK.Close;
                            lastK.High = System.Math.Max(lastK.High, currentK.High);
                            lastK.Low = System.Math.Min(lastK.Low, currentK.Low);
                            lastK.Volume += currentK.Volume;
                        }
                    }

                    //计算日K线成交量
                    if (periodIndex == (int)PeriodType.D)
                    {
                        bool isHasProduct = false;
                        var product = globalSingleton.ProductPoolCache.GetProduct(productId, out isHasProduct);
                        // The day candle is replaced by the product's day Open, Price, MinPrice,
                        // MaxPrice and DayAllTrade only when the product is cached and Open, Price
                        // and DayAllTrade are positive; this also runs when tempList is empty, and
                        // lastK is the newly appended candle when one was just added.
                        if (isHasProduct
                            && product.Open > 0.0m
                            && product.Price > 0.0m
                            && product.DayAllTrade > 0)
                        {
                            lastK.Volume = product.DayAllTrade;
                            lastK.Open = product.Open;
                            lastK.Close = product.Price;
                            lastK.Low = product.MinPrice;
                            lastK.High = product.MaxPrice;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据实时数据来更新行情
        /// </summary>
        /// <param name="periodIndex"></param>
        public void ComputePrice(int productId, List<MatchServer.Model.Notices.PriceItemModel> priceList, int periodIndex)
        {
            lock (this)
            {
                this.productId = productId;

                // Stays 0 while no candle exists, so with an empty list the first tick starts a
                // candle unless its rounded time is 0.
                int lastUnix = 0;

                var myProcesser = new KLineProcesser();

                // Placeholder so lastK is always assigned; it is replaced by the real last candle
                // as soon as the list has one.
                MatchServer.Model.KLineModel lastK = new MatchServer.Model.KLineModel();

                foreach (var val in priceList)
                {
                    if (val != null)
                    {
                        if (KlineCollection.Count > 0)
                        {
                            // Re-read on every tick, so a candle appended by an earlier tick in
                            // the same batch collects the later ticks of its period.
                            lastK = KlineCollection[KlineCollection.Count - 1];
                            lastUnix = lastK.time;
                        }

                        int myUnixTime = myProcesser.GetStandTime(val.T, periodIndex);

                        // Compared with the stored time as is; any other rounded time, earlier or
                        // later, appends a new candle. A merge with last H 10, L 9 and a tick P
                        // 10.5, C 3 gives Close 10.5, High 10.5, Low 9 and Volume + 3.
                        if (myUnixTime == lastUnix)
                        {
                            lastK.Close = val.P;

                            lastK.High = System.Math.Max(lastK.High, val.P);
                            lastK.Low = System.Math.Min(lastK.Low, val.P);

                            lastK.Volume += val.C;
                        }
                        else
                        {
                            KlineCollection.Add(new MatchServer.Model.KLineModel()
                            {
                                Volume = val.C,
                                Low = val.P,
                                High = val.P,
                                Close = val.P,
                                time = myUnixTime,
                                Open = val.P
                            });
                        }
                    }
                }

                //日K线成交量特殊处理
                if (KlineCollection.Count > 0)
                {
                    KLineModel myLastKLine = KlineCollection[KlineCollection.Count - 1];

                    if (periodIndex == (int)PeriodType.D)
                    {
                        bool isHasProduct = false;
                        var product = globalSingleton.ProductPoolCache.GetProduct(productId, out isHasProduct);
                        // Unlike ComputeList, only Volume, Open and Close come from the product;
                        // High and Low keep the values built from the ticks.
                        if (isHasProduct
                            && product.Open > 0.0m
                            && product.Price > 0.0m
                            && product.DayAllTrade > 0)
                        {
                            myLastKLine.Volume = product.DayAllTrade;
                            myLastKLine.Open = product.Open;
                            myLastKLine.Close = product.Price;
                        }
                    }
                }
            }
        }
    }
}
