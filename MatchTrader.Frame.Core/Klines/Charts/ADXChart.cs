/*
 * Computes DI+, DI- and ADX for each bar using one period parameter. Each new bar's directional
 * movements are stored as 100 times movement over true range. The whole raw lists are then
 * smoothed with EMA into DI+ and DI-, their difference over their sum gives DX, and an EMA of DX
 * gives ADX. Compute(start) trims the per-bar lists to start, appends bars from there, and emits
 * three values per bar from start onward, all while holding drawLock.
 */
using MatchServer.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    public class ADXChart : ChartBase
    {
        /// <summary>
        /// Raw per-bar +DM as a percent of true range, before smoothing.
        /// </summary>
        private List<decimal> pdmList = new List<decimal>();

        /// <summary>
        /// Raw per-bar -DM as a percent of true range, before smoothing.
        /// </summary>
        private List<decimal> mdmList = new List<decimal>();

        /// <summary>
        /// Per-bar DX, later smoothed into the ADX line.
        /// </summary>
        private List<decimal> adxList = new List<decimal>();
         
        public ADXChart()
        {
            Name = "ADX";

            DecimalPlace = 2;

            DisplayName="ADX";
        }

        public override void InitParameter()
        {
            ParameterList = new List<Parameter>()
            {
                new Parameter(){Default=14,Max=65,Min=1,Value=14,Name="ADX周期"}
            };
            ResultList = new List<OutResult>()
            {
                 new OutResult(){Color=Color.White,DisplayName="DI+",Name="DI+"},
                 new OutResult(){Color=Color.Yellow,Name="DI-",DisplayName="DI-"},
                 new OutResult(){DisplayName="ADX",Name="ADX",Color=Color.FromArgb(185,54,186)}
            };
        }

        public override void Compute(int start)
        {
            lock (drawLock)
            {
                // A start beyond the computed bars falls back to bar 0.
                if (start > ComputeList.Count) { start = 0; }
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);
                pdmList.RemoveRange(start, pdmList.Count - start);
                mdmList.RemoveRange(start, mdmList.Count - start);
                adxList.RemoveRange(start, adxList.Count - start);
                var period = (int)ParameterList[0].Value;
                var kCollection = Parent.KLineCollection;
                for (int n = start; n < kCollection.Count; n++)
                {
                    // Bar 0 has no previous bar, so it gets zero movement.
                    if (n > 0)
                    {
                        var low = kCollection[n].Low;

                        var high = kCollection[n].High;

                        var pdm = high - kCollection[n - 1].High;

                        var mdm = kCollection[n - 1].Low - low;

                        if (pdm < 0)
                        {
                            pdm = 0;
                        }

                        if (mdm < 0)
                        {
                            mdm = 0;
                        }

                        // Only the larger movement survives, and equal movements cancel: a high up
                        // 2 with a low down 1 gives +DM 2 and -DM 0.
                        if (pdm == mdm)
                        {
                            pdm = 0;

                            mdm = 0;
                        }
                        else if (pdm < mdm)
                        {
                            pdm = 0;
                        }
                        else if (mdm < pdm)
                        {
                            mdm = 0;
                        }

                        var tr1 = Math.Abs(high - low);

                        var tr2 = Math.Abs(high - kCollection[n - 1].Close);

                        var tr3 = Math.Abs(low - kCollection[n - 1].Close);

                        // True range is the largest of the three: high 12, low 10 and previous
                        // close 9 give 2, 3 and 1, so TR is 3 and a +DM of 2 becomes 66.67.
                        var tr = Math.Max(tr1, tr2);

                        tr = Math.Max(tr, tr3);

                        // A zero range, as on a bar with no movement, records zero so nothing is
                        // divided by zero.
                        if (tr == 0)
                        {
                            pdmList.Add(0);

                            mdmList.Add(0);
                        }
                        else
                        {
                            pdmList.Add(100 * pdm / tr);

                            mdmList.Add(100 * mdm / tr);
                        }
                    }
                    else
                    {
                        pdmList.Add(0);

                        mdmList.Add(0);
                    }
                }
                // The smoothed lines go into new lists, so the buffers keep the raw values and a
                // call from start gives what a call from 0 gives.
                var pdiList = ChartUitilty.EMA(pdmList, period);

                var mdiList = ChartUitilty.EMA(mdmList, period);

                // Both raw lists grow together, so count is the bar count, and pdiList and mdiList
                // are read by the same index.
                var count = Math.Min(pdmList.Count, mdmList.Count);
                for (int i = start; i < count; i++) {
                    var sum = Math.Abs( pdiList[i] + mdiList[i]);
                    // A zero DI sum gives DX 0; otherwise DI+ 30 and DI- 10 give 20 / 40 = 0.5,
                    // stored as 50.
                    if (sum == 0)
                    {
                        adxList.Add(0);
                    }
                    else
                    {
                        var dx = Math.Abs(pdiList[i] - mdiList[i]) / sum;
                        adxList.Add(100*dx);
                    }
                }

                var adxLine = ChartUitilty.EMA(adxList, period);
                // List order must match ResultList: DI+, DI-, ADX.
                var lists = new List<decimal>[] { pdiList, mdiList, adxLine };
                for (int i = start; i < count; i++)
                {
                    List<DrawTypeModel> drawList = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> wordModels = new List<DrawWordModel>();
                    for (int j = 0; j < ResultList.Count; j++)
                    {
                        DrawTypeModel drawModel = new DrawTypeModel();
                        drawModel.DrawColor = ResultList[j].Color;
                        drawModel.Name = "BrokenLine";
                        drawModel.KeyCollection = new List<string>();
                        // The draw key uses DisplayName while the value key uses Name; they are
                        // the same strings here, so a change to one must keep them equal.
                        drawModel.KeyCollection.Add(ResultList[j].DisplayName);
                        drawList.Add(drawModel);
                        computeItem[ResultList[j].Name] = lists[j][i];
                        wordModels.Add(new DrawWordModel() { DrawColor = ResultList[j].Color, Name = ResultList[j].DisplayName, Value = lists[j][i] });
                    }
                    DrawTypeCollection.Add(drawList);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(wordModels);
                }
            }
        }
    }
}
