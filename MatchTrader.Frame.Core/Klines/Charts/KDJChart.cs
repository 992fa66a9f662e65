/*
 * Computes K, D and J lines for each bar from where the close sits within the high–low range of
 * the last N bars. K and D are smoothed recursively from the previous bar's values, which are kept
 * in kCollection and dCollection. Those lists must therefore stay aligned with the bars and are
 * trimmed together with the shared result lists on each Compute(start). The constructor adds
 * horizontal levels at 0, 20, 50, 80 and 100. InitParameter defines N (2 to 10) and the three
 * coloured outputs in K, D, J order.
 */
using System;
using MatchServer.Model;
using System.Collections.Generic;
using System.Drawing;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    public class KDJChart : ChartBase
    {
        /// <summary>
        /// These lists hold per-bar K, D and J values, with index i for bar i.
        /// </summary>
        List<decimal> kCollection = new List<decimal>();
        List<decimal> dCollection = new List<decimal>();
        List<decimal> jCollection = new List<decimal>();

        public KDJChart()
            : base()
        {
            DecimalPlace = 2;

            DisplayName = "KDJ指标"; 

            Name = "KDJ";

            HLineCollection.Add(0);
            HLineCollection.Add(20);
            HLineCollection.Add(50);
            HLineCollection.Add(80);
            HLineCollection.Add(100);
        }

        public override void InitParameter()
        {
            ParameterList = new List<Parameter>
            {
            
                new Parameter{
                    Value=9,
                    Name="N",
                    Min=2,
                    Max=10,
                    Default=9
                }
            };

            ResultList = new List<OutResult>
            {
                new OutResult
                {
                    Color = Color.White,                
                    DisplayName="K",
                    Name="K"
                },
                new OutResult
                {
                    Color = Color.Yellow,                 
                    DisplayName="D", 
                    Name="D"
                },
                new OutResult
                {
                    Color = Color.FromArgb(185, 54, 186),                 
                    DisplayName="J", 
                    Name="J"
                }
            };
        }

        public override void Compute(int start)
        {
            lock (drawLock)
            {
                // A start beyond the stored results forces a full recompute from bar 0.
                if (start > ComputeList.Count)
                {
                    start = 0;
                }

                ComputeList.RemoveRange(start, ComputeList.Count - start);

                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);

                // Trimming to start keeps kCollection[i - 1] and dCollection[i - 1] valid for the
                // first recomputed bar.
                kCollection.RemoveRange(start, kCollection.Count - start);
                dCollection.RemoveRange(start, dCollection.Count - start);
                jCollection.RemoveRange(start, jCollection.Count - start);

                int n = (int)ParameterList[0].Value;

                var klines = Parent.KLineCollection;

                for (int i = start; i < klines.Count; i++)
                {
                    decimal lowest = decimal.MaxValue;
                    decimal hightest = decimal.MinValue;

                    // The loop scans back from bar i over at most n bars and stops at bar 0, so
                    // with n = 9 and i = 3 only bars 0 to 3 are used.
                    for (int idx = i; idx >= 0 && idx >= i - n + 1; idx--)
                    {
                        lowest = Math.Min(lowest, klines[idx].Low);
                        hightest = Math.Max(hightest, klines[idx].High);
                    }

                    // RSV stays 0 when the window's high equals its low, which avoids dividing by
                    // zero. Example: a close of 15 with a low of 10 and a high of 20 gives ((15 -
                    // 10) / 10) * 100 = 50.
                    decimal rsv = 0;
                    if (hightest > lowest)
                    {
                        rsv = ((klines[i].Close - lowest) / (hightest - lowest)) * 100;
                    }

                    // Bar 0 keeps K, D and J at 1, and every later bar smooths from these seeds.
                    decimal k = 1;
                    decimal d = 1;
                    decimal j = 1;

                    if (i > 0)
                    {
                        // K moves one third of the way toward RSV: a previous K of 20 and an RSV
                        // of 50 give (50 + 40) / 3 = 30, and D follows K the same way.
                        k = ((rsv + kCollection[i - 1] * 2) / 3);

                        d = (k + dCollection[i - 1] * 2) / 3;

                        // Example: a K of 60 and a D of 50 give J = 180 - 100 = 80. J is not
                        // clipped, so it can leave the 0–100 range.
                        j = 3 * k - 2 * d;
                    }

                    kCollection.Add(k);
                    dCollection.Add(d);
                    jCollection.Add(j);

                    // This order must match ResultList (K, D, J), because the loop below pairs
                    // values[resultIndex] with ResultList[resultIndex].
                    decimal[] values = new decimal[3] { k, d, j };

                    List<DrawTypeModel> models = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> wordModels = new List<DrawWordModel>();

                    for (int resultIndex = 0; resultIndex < ResultList.Count; resultIndex++)
                    {
                        DrawTypeModel drawModel = new DrawTypeModel();
                        drawModel.DrawColor = ResultList[resultIndex].Color;
                        drawModel.Name = "BrokenLine";
                        drawModel.KeyCollection = new List<string>();
                        drawModel.KeyCollection.Add(ResultList[resultIndex].Name);

                        models.Add(drawModel);

                        computeItem[ResultList[resultIndex].Name] = values[resultIndex];

                        wordModels.Add(new DrawWordModel
                        {
                            DrawColor = ResultList[resultIndex].Color,
                            Name = ResultList[resultIndex].Name,
                            Value = values[resultIndex]
                        });
                    }

                    DrawTypeCollection.Add(models);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(wordModels);
                }
            }
            }
    }
}
