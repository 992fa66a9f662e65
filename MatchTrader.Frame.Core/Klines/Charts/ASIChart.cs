/*
 * Computes the accumulative swing index as one line. Each bar's swing value is built from its own
 * and the previous bar's prices and added to the previous bar's total; bar 0 starts at zero.
 * Compute(start) trims the outputs and the running total to start and recomputes onward while
 * holding drawLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using MatchServer.Model;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// 振动升降指标(Accumulative Swing Index)
    /// </summary>
    public class ASIChart : ChartBase
    {
        /// <summary>
        /// Running ASI total per bar, indexed like KLineCollection.
        /// </summary>
        private List<decimal> asiArray = new List<decimal>();
        public ASIChart()
        {
            DecimalPlace = 2;

            DisplayName = "ASI";

            Name = "ASI";
        }



        public override void InitParameter()
        {
            ResultList = new List<OutResult>()
            {
                new OutResult(){Name="ASI",DisplayName="ASI",Color=Color.White}
            };
        }

        public override void Compute(int start)
        {
            lock (drawLock)
            {
                // A start past the computed bars restarts from bar 0.
                if (start > ComputeList.Count) { start = 0; }
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);
                // Each ASI adds to asiArray[i - 1], so the list must hold every earlier bar.
                // Trimming it to start keeps it in step with the outputs.
                asiArray.RemoveRange(start, asiArray.Count - start);

                var kCollection = Parent.KLineCollection;

                for (int i = start; i < kCollection.Count; i++)
                {
                    var kModel = kCollection[i];//今日各项价格
                   var kAsi = (decimal)0;//Accumulating Swing Index
                    if (i == 0)
                    {//第一天ASI为0
                        kAsi = 0;
                    }
                    else
                    {
                        var close = kCollection[i - 1].Close;//昨收
                        var hc = Math.Abs(kModel.High - close);//今高-昨收
                        var lc = Math.Abs(kModel.Low - close);//今低-昨收
                        var hl = Math.Abs(kModel.High - kCollection[i - 1].Low);
                        var co = Math.Abs(close - kCollection[i - 1].Open);
                        var tr = (decimal)0;
                        // TR takes the branch whose distance is largest, with hc winning ties.
                        // Example: previous close 10, previous open 9, previous low 8.5, high 11
                        // and low 9.5 give hc 1, lc 0.5, hl 2.5 and co 1, so the last branch gives
                        // 2.5 + 0.25 = 2.75.
                        if (hc >= lc && hc >= hl)
                        {
                            tr = hc + lc / 2m + co / 4m;
                        }
                        else if (lc >= hl && lc >= hc)
                        {
                            tr = lc + hc / 2m + co / 4m;
                        }
                        else
                        {
                            tr = hl + co / 4m;
                        }

                        // A tiny floor keeps the division below from failing on a zero range.
                        if (tr == 0)
                        {
                            tr = (decimal)0.001;
                        }

                        //计算R
                        var r = kModel.Close - close + (kModel.Close - kModel.Open) / 2 +
                            close - kCollection[i - 1].Open;
                        //计算ASI
                        var asi = (decimal)8 * r / tr * Math.Max(hc, lc);
                      // Continuing the example with open 10 and close 10.5, R is 0.5 + 0.25 + 1 =
                      // 1.75 and the swing is 8 × 1.75 / 2.75 × 1 ≈ 5.09, which is added to the
                      // previous total.
                      kAsi = asiArray[i -1] + asi;
                    }
                    //加入ASI集合中
                    asiArray.Add(kAsi);

                    List<DrawTypeModel> drawList = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> wordModels = new List<DrawWordModel>();
                    DrawTypeModel drawModel = new DrawTypeModel();
                    drawModel.DrawColor = ResultList[0].Color;
                    drawModel.Name = "BrokenLine";
                    drawModel.KeyCollection = new List<string>();
                    drawModel.KeyCollection.Add(ResultList[0].Name);
                    drawList.Add(drawModel);
                    computeItem[ResultList[0].Name] = kAsi;
                    wordModels.Add(new DrawWordModel() { DrawColor = ResultList[0].Color, Name = ResultList[0].Name, Value = kAsi });

                    DrawTypeCollection.Add(drawList);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(wordModels);
                }
            }
        }
    }
}
