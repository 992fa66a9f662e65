/*
 * Builds the cumulative Williams accumulation/distribution line for the parent's bars. Each bar's
 * value is the previous bar's stored total plus a move based on its close and the previous close.
 * Compute therefore depends on ComputeList already holding every bar before start. Truncating at
 * start and appending in order under drawLock keeps that chain, and the draw and legend lists,
 * aligned with bar indexes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MatchServer.Model;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// 威廉多空力度线（Williams A/D）：累计值，上涨时加 C - min(L, 昨收)，下跌时加 C - max(H, 昨收)
    /// </summary>
    public class W_ADChart : ChartBase
    {
        /// <summary>
        /// 计算结果的键
        /// </summary>
        private const string Key = "W_AD";

        /// <summary>
        /// 构造函数
        /// </summary>
        public W_ADChart()
        {
            DecimalPlace = 2;
            IsMainSection = false;
            DisplayName = "W_AD";
            Name = "W_AD";
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        public override void InitParameter()
        {
            ParameterList = new List<Parameter>();
            ResultList = new List<OutResult>
            {
                new OutResult { DisplayName = "W_AD", Name = "W_AD", Color = Color.White }
            };
        }

        /// <summary>
        /// 计算，从start开始重算
        /// </summary>
        public override void Compute(int start)
        {
            lock (drawLock)
            {
                // Clamping to ComputeList.Count means exactly start entries remain after
                // truncation, so the entry at i - 1 always exists when the loop reads it.
                if (start < 0 || start > ComputeList.Count)
                {
                    start = 0;
                }
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);

                List<KLineModel> klines = Parent.KLineCollection;
                OutResult result = ResultList[0];
                for (int i = start; i < klines.Count; i++)
                {
                    // 第0根为0，之后在前一根的累计值上加减
                    decimal ad = 0;
                    if (i > 0)
                    {
                        KLineModel k = klines[i];
                        decimal prevClose = klines[i - 1].Close;
                        // Reads the running total left by the previous iteration or by an earlier
                        // Compute call.
                        ad = ComputeList[i - 1][Key];
                        if (k.Close > prevClose)
                        {
                            // Example: previous close 10, close 12, low 11: min(11, 10) = 10, so
                            // the total rises by 2.
                            ad += k.Close - Math.Min(k.Low, prevClose);
                        }
                        else if (k.Close < prevClose)
                        {
                            // Example: previous close 10, close 9, high 9.5: max(9.5, 10) = 10, so
                            // the total falls by 1; an unchanged close adds nothing.
                            ad += k.Close - Math.Max(k.High, prevClose);
                        }
                    }

                    ComputeList.Add(new Dictionary<string, decimal> { { Key, ad } });
                    DrawTypeCollection.Add(new List<DrawTypeModel>
                    {
                        new DrawTypeModel { Name = "BrokenLine", DrawColor = result.Color, KeyCollection = new List<string> { Key } }
                    });
                    DrawWordCollection.Add(new List<DrawWordModel>
                    {
                        new DrawWordModel { Name = result.DisplayName, DrawColor = result.Color, Value = ad }
                    });
                }
            }
        }
    }
}
