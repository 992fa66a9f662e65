/*
 * Computes the stochastic oscillator for each bar of the parent's K-line collection. For every bar
 * it stores the values, draw instructions and legend entries the chart draws. Three private
 * buffers keep each bar's numerator, denominator and %K, so an incremental Compute(start) drops
 * only the tail and rebuilds from there while reusing earlier bars for the slowing sums. Compute
 * truncates every output list and buffer at the same index inside drawLock before appending,
 * keeping one entry per bar. InitParameter must run first, since Compute reads ParameterList and
 * ResultList by position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MatchServer.Model;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// 随机指标（Stochastic）：%K = 100 * Σ(收 - 最低) / Σ(最高 - 最低)，在慢速窗口内求和；%D为%K的简单平均
    /// </summary>
    public class StochChart : ChartBase
    {
        /// <summary>
        /// 每根的 收 - 最低 与 最高 - 最低，以及%K，与K线索引对齐
        /// </summary>
        List<decimal> numList = new List<decimal>();
        List<decimal> denList = new List<decimal>();
        /// <summary>
        /// Passed whole to the %D average, so it must already hold %K for bars 0..i when bar i is
        /// computed.
        /// </summary>
        List<decimal> kList = new List<decimal>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public StochChart()
        {
            DecimalPlace = 2;
            IsMainSection = false;
            DisplayName = "Stoch";
            Name = "Stoch";
            // Horizontal reference lines at 20 and 80 on the 0 to 100 %K scale.
            HLineCollection.Add(20);
            HLineCollection.Add(80);
        }

        /// <summary>
        /// 初始化参数：%K周期、%D周期、慢速
        /// </summary>
        public override void InitParameter()
        {
            // Order matters: Compute reads K period, D period and slowing as indexes 0, 1 and 2.
            ParameterList = new List<Parameter>
            {
                new Parameter { Name = "K周期", Value = 5, Default = 5, Min = 1, Max = 200 },
                new Parameter { Name = "D周期", Value = 3, Default = 3, Min = 1, Max = 200 },
                new Parameter { Name = "慢速", Value = 3, Default = 3, Min = 1, Max = 200 }
            };
            // Names K and D become the keys of each bar's computed dictionary and of the
            // BrokenLine draw models; their order must match the values array built in Compute.
            ResultList = new List<OutResult>
            {
                new OutResult { DisplayName = "%K", Name = "K", Color = Color.White },
                new OutResult { DisplayName = "%D", Name = "D", Color = Color.Yellow }
            };
        }

        /// <summary>
        /// 计算，从start开始重算
        /// </summary>
        public override void Compute(int start)
        {
            lock (drawLock)
            {
                // 缓冲与输出在同一位置截断，超出已有长度则全部重算
                if (start < 0 || start > ComputeList.Count || start > kList.Count)
                {
                    // Also resets when kList is shorter than start, since the buffers must already
                    // cover every bar before start for the slowing sums and the %D average.
                    start = 0;
                }
                numList.RemoveRange(start, numList.Count - start);
                denList.RemoveRange(start, denList.Count - start);
                kList.RemoveRange(start, kList.Count - start);
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);

                List<KLineModel> klines = Parent.KLineCollection;
                // Each Value is cast to int; with the defaults the high/low window is 5 bars,
                // slowing sums 3 bars and %D averages 3.
                int kPeriod = (int)ParameterList[0].Value;
                int dPeriod = (int)ParameterList[1].Value;
                int slowing = (int)ParameterList[2].Value;
                List<OutResult> results = ResultList;
                for (int i = start; i < klines.Count; i++)
                {
                    // 窗口均在第0根处截断
                    decimal highest = decimal.MinValue;
                    decimal lowest = decimal.MaxValue;
                    // Example with kPeriod 5 at i = 2: only bars 0..2 are scanned, so early bars
                    // use a shorter window.
                    for (int j = Math.Max(0, i - kPeriod + 1); j <= i; j++)
                    {
                        highest = Math.Max(highest, klines[j].High);
                        lowest = Math.Min(lowest, klines[j].Low);
                    }
                    // Kept unsmoothed so the slowing sum below, and those of later bars, can reuse
                    // them.
                    numList.Add(klines[i].Close - lowest);
                    denList.Add(highest - lowest);

                    decimal sumNum = 0;
                    decimal sumDen = 0;
                    // Example with slowing 3: numerators 2, 4, 6 and denominators 10, 10, 10 sum
                    // to 12 and 30, giving %K = 100 * 12 / 30 = 40.
                    for (int j = Math.Max(0, i - slowing + 1); j <= i; j++)
                    {
                        sumNum += numList[j];
                        sumDen += denList[j];
                    }
                    // A zero range over the whole slowing window (flat prices) yields 0 instead of
                    // dividing by zero.
                    decimal k = sumDen > 0 ? 100m * sumNum / sumDen : 0;
                    kList.Add(k);
                    // k is appended first, so the %D average at index i includes this bar's own
                    // %K.
                    decimal d = ChartUitilty.SMA(kList, dPeriod, i);

                    // 顺序与ResultList一致：K、D
                    decimal[] values = new decimal[] { k, d };
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawTypeModel> models = new List<DrawTypeModel>();
                    List<DrawWordModel> wordModels = new List<DrawWordModel>();
                    // One draw model and one legend entry per result, so %K and %D are drawn as
                    // separate broken lines in their result colours.
                    for (int r = 0; r < values.Length; r++)
                    {
                        computeItem[results[r].Name] = values[r];
                        models.Add(new DrawTypeModel { Name = "BrokenLine", DrawColor = results[r].Color, KeyCollection = new List<string> { results[r].Name } });
                        wordModels.Add(new DrawWordModel { Name = results[r].DisplayName, DrawColor = results[r].Color, Value = values[r] });
                    }
                    // All three output lists gain exactly one entry per bar, keeping them aligned
                    // with K-line indexes.
                    ComputeList.Add(computeItem);
                    DrawTypeCollection.Add(models);
                    DrawWordCollection.Add(wordModels);
                }
            }
        }
    }
}
