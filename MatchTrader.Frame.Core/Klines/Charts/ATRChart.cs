/*
 * Computes an average of each candle's true range and keeps its outputs in step with the parent's
 * candle list. Compute(start) runs under drawLock. It drops every stored output and buffered true
 * range from start onward, appends a true range for each candle from start, smooths the whole
 * buffer with ChartUitilty.SMA and appends one ATR point per new candle. ComputeList,
 * DrawTypeCollection, DrawWordCollection and trueRangeBuffer each hold one entry per candle, so
 * their counts must move together. InitParameter has to run before Compute, which reads
 * ParameterList[0] and ResultList[0].
 */
using System.Collections.Generic;
using System.Drawing;
using MatchServer.Model;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// 平均振幅指标
    /// </summary>
    public class ATRChart : ChartBase
    {
        #region 成员变量
        /// <summary>
        /// 缓冲区
        /// </summary>
        List<decimal> trueRangeBuffer = new List<decimal>();
        #endregion 成员变量
        #region 重写父类
        /// <summary>
        /// 构造函数
        /// </summary>
        public ATRChart()
        {
            DecimalPlace = 2;
            IsMainSection = false;
            DisplayName = "ATR";
            Name = "ATR";
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        public override void InitParameter()
        {
            // The one parameter is the averaging period, default 14 and bounded 2 to 200. Compute
            // reads it through an int cast, which drops any fraction, so 14.9 becomes 14.
            ParameterList = new List<Parameter> { new Parameter { Value = 14m, Name = "周期", Min = 2, Max = 200, Default = 14m } };
            //输出结果
            ResultList = new List<OutResult> 
            { 
               new OutResult{DisplayName="ATR",Name="ATR",Color=Color.White}
            };
        }

        /// <summary>
        /// 获取所有计算数据
        /// </summary>
        public override void Compute(int start)
        {
            lock (drawLock)
            {
                // A start beyond the computed outputs would leave a gap in the per-candle lists,
                // so the whole series is recomputed from candle 0 instead.
                if (start > ComputeList.Count)
                {
                    start = 0;
                }
                // Everything from start onward is dropped and rebuilt, so Compute(Count - 1)
                // redoes only the last candle while earlier outputs are kept.
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);

                // The true-range buffer is trimmed to the same index so that trueRangeBuffer[i] stays
                // aligned with candle i.
                trueRangeBuffer.RemoveRange(start, trueRangeBuffer.Count - start);
                //当前数据
                List<KLineModel> historyKCollection = Parent.KLineCollection;
                //参数
                int period = (int)ParameterList[0].Value;
                //计算TR
                for (int i = start; i < historyKCollection.Count; i++)
                {
                    var k = historyKCollection[i];
                    decimal h = k.High;
                    decimal l = k.Low;
                    // The first candle has no previous close, so its true range is just high minus
                    // low.
                    if (i == 0)
                    {
                        trueRangeBuffer.Add(h - l);
                    }
                    else
                    {
                        decimal c = historyKCollection[i - 1].Close;
                        // True range widens the bar to cover a gap from the previous close: high
                        // 10, low 8 and previous close 7 give max(10,7) - min(8,7) = 3.
                        trueRangeBuffer.Add(System.Math.Max(h, c) - System.Math.Min(l, c));
                    }

                }
                //计算ATR的SMA
                var atrList = ChartUitilty.SMA(trueRangeBuffer, period);
                // The SMA is rebuilt over the whole buffer, but only entries from start onward are
                // appended, because earlier outputs were kept.
                for (int i = start; i < atrList.Count; i++)
                {
                    List<DrawTypeModel> drawList = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> drawWordCollection = new List<DrawWordModel>();
                    //设置画折线类型
                    DrawTypeModel brokenLine = new DrawTypeModel
                    {
                        DrawColor = ResultList[0].Color,
                        Name = "BrokenLine",
                        KeyCollection = new List<string> { ResultList[0].Name }
                    };

                    drawList.Add(brokenLine);
                    // The value is stored under the output name, the same key the BrokenLine draw
                    // type lists in KeyCollection.
                    computeItem[ResultList[0].Name] = atrList[i];
                    drawWordCollection.Add(new DrawWordModel { DrawColor = ResultList[0].Color, Name = ResultList[0].Name, Value = atrList[i] });
                    DrawTypeCollection.Add(drawList);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(drawWordCollection);
                }
            }
        }
        #endregion 重写父类
    }
}
