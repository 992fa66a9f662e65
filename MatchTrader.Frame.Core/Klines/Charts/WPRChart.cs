/*
 * Computes Williams %R for each bar from the highest high and lowest low of the last N bars of the
 * parent's K-line collection. Compute truncates the value, draw and legend lists at start and
 * appends one entry per bar, so the three stay aligned with bar indexes. It holds drawLock
 * throughout. Values run from 0, with the close at the window high, to -100, with the close at the
 * low.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MatchServer.Model;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// 威廉指标（Williams %R）：-100 * (最高 - 收) / (最高 - 最低)，取最近N根
    /// </summary>
    public class WPRChart : ChartBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public WPRChart()
        {
            DecimalPlace = 2;
            IsMainSection = false;
            DisplayName = "WPR";
            Name = "WPR";
            // Reference lines at -20 and -80 on that 0 to -100 scale.
            HLineCollection.Add(-20);
            HLineCollection.Add(-80);
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        public override void InitParameter()
        {
            // The period is read back as ParameterList[0] and cast to int, so Min 1 keeps the
            // window at least one bar.
            ParameterList = new List<Parameter>
            {
                new Parameter { Name = "周期", Value = 14, Default = 14, Min = 1, Max = 200 }
            };
            ResultList = new List<OutResult>
            {
                new OutResult { DisplayName = "%R", Name = "WPR", Color = Color.White }
            };
        }

        /// <summary>
        /// 计算，从start开始重算
        /// </summary>
        public override void Compute(int start)
        {
            lock (drawLock)
            {
                // A start beyond the stored count can't be resumed, so everything is rebuilt from
                // bar 0.
                if (start < 0 || start > ComputeList.Count)
                {
                    start = 0;
                }
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);

                List<KLineModel> klines = Parent.KLineCollection;
                int n = (int)ParameterList[0].Value;
                OutResult result = ResultList[0];
                for (int i = start; i < klines.Count; i++)
                {
                    // 窗口在第0根处截断
                    decimal highest = decimal.MinValue;
                    decimal lowest = decimal.MaxValue;
                    // Example with n = 14 at i = 3: only bars 0..3 form the window.
                    for (int j = Math.Max(0, i - n + 1); j <= i; j++)
                    {
                        highest = Math.Max(highest, klines[j].High);
                        lowest = Math.Min(lowest, klines[j].Low);
                    }
                    decimal wpr = 0;
                    // When the window's high equals its low the range is zero, and %R stays 0
                    // instead of dividing by zero.
                    if (highest > lowest)
                    {
                        // Example: highest 12, lowest 8, close 11 gives -100 * 1 / 4 = -25.
                        wpr = -100m * (highest - klines[i].Close) / (highest - lowest);
                    }

                    // Keyed by the result name WPR, which the BrokenLine model below lists as the
                    // key to draw.
                    ComputeList.Add(new Dictionary<string, decimal> { { result.Name, wpr } });
                    DrawTypeCollection.Add(new List<DrawTypeModel>
                    {
                        new DrawTypeModel { Name = "BrokenLine", DrawColor = result.Color, KeyCollection = new List<string> { result.Name } }
                    });
                    DrawWordCollection.Add(new List<DrawWordModel>
                    {
                        new DrawWordModel { Name = result.DisplayName, DrawColor = result.Color, Value = wpr }
                    });
                }
            }
        }
    }
}
