/*
 * Computes a commodity channel index: how far each candle's typical price (high+low+close)/3 sits
 * from its trailing average, scaled by 0.015 times the mean absolute deviation. Compute(start)
 * trims the three output lists to start under drawLock and builds typical prices for all candles.
 * For each candle from start it then derives the window average, the deviation and the index, and
 * appends one line point. Unlike the other charts it keeps no buffer between calls.
 */
using System.Collections.Generic;
using MatchServer.Model;
using System.Drawing;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// CCI商品通道指标
    /// </summary>
    public class CCIChart : ChartBase
    {
        #region 重写父类
        /// <summary>
        /// 构造函数
        /// </summary>
        public CCIChart()
        {
            DecimalPlace = 2;
            DisplayName = "CCI";
            Name = "CCI"; 
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        public override void InitParameter()
        {
            // One period, default 14 and bounded 2 to 200. It sets both the averaging window and
            // the divisor folded into cons.
            ParameterList = new List<Parameter> { new Parameter { Default = 14, Max = 200, Min = 2, Name = "周期", Value = 14 } };
            //输出结果
            ResultList = new List<OutResult> 
            { 
                new OutResult{Name="CCI",DisplayName="CCI",Color=Color.White}
            };
        }

        /// <summary>
        /// 获取所有计算数据
        /// </summary>
        public override void Compute(int start)
        {
            // The lock keeps the three output lists the same length while they are rebuilt from
            // start.
            lock (drawLock)
            {
                // Without this reset a start past the stored outputs would leave candles with no
                // entries, so the whole series is recomputed.
                if (start > ComputeList.Count)
                {
                    start = 0;
                }
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);

                //当前数据
                List<KLineModel> klines = Parent.KLineCollection;
                //参数
                int period = (int)ParameterList[0].Value;
                //常量0.015
                decimal cons = 0.015m / period;
                // Typical prices are rebuilt for every candle on each call, because the SMA at i
                // reads entries before start.
                List<decimal> typical = klines.ConvertAll(k => (k.High + k.Low + k.Close) / 3);
                for (int i = start; i < klines.Count; i++)
                {
                    //典型价的移动平均
                    decimal sma = ChartUitilty.SMA(typical, period, i);
                    var kItem = klines[i];
                    // The deviation window matches the SMA window: up to period candles ending at
                    // i, cut at 0 early on.
                    int windowStart = i - period + 1;
                    if (windowStart < 0)
                    {
                        windowStart = 0;
                    }
                    decimal sum_mi = 0.0m;
                    for (int j = windowStart; j <= i; j++)
                    {
                        // Each typical price is compared with the average of typical prices.
                        decimal value = (klines[j].High + klines[j].Low + klines[j].Close) / 3;
                        sum_mi += System.Math.Abs(value - sma);
                    }
                    // cons folds 0.015 and the division by period together, so dev is 0.015 times
                    // the mean absolute deviation once the window is full.
                    decimal dev = sum_mi * cons;
                    decimal pj = (kItem.High + kItem.Low + kItem.Close) / 3;
                    decimal big = pj - sma;
                    decimal cci = 0.0m;
                    // Zero deviation, as on the first candle or with flat typical prices, leaves
                    // the index at 0 instead of dividing by zero. With period 2 and typical prices
                    // 10 then 12, the sma is 11, the deviation sum 2 and dev 2 * 0.015 / 2 =
                    // 0.015, so CCI = (12 - 11) / 0.015 ≈ 66.67.
                    if (dev != 0.0m)
                    {
                        cci = big / dev;
                    }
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
                    computeItem[ResultList[0].Name] = cci;
                    drawWordCollection.Add(new DrawWordModel { DrawColor = ResultList[0].Color, Name = ResultList[0].Name, Value = cci });
                    DrawTypeCollection.Add(drawList);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(drawWordCollection);
                }
            }
        }
        #endregion 重写父类
    }
}
