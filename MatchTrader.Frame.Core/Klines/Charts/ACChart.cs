/*
 * Computes an accelerator oscillator for each bar and splits it into an Up and a Down series drawn
 * as sticks. For each bar, the 5-bar minus the 34-bar median-price SMA goes into ext3Buffer and a
 * 5-bar SMA of that goes into ext4Buffer; their difference is then compared with the previous
 * bar's. Compute(start) trims every per-bar list to start and refills them from there to the last
 * bar while holding drawLock. ResultList from InitParameter must be set before Compute runs.
 */
using MatchServer.Model;
using System.Collections.Generic;
using System.Drawing;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// Accelerator Oscillator by Bill Williams)" (Accelerator/Decelerator
    /// </summary>
    public class ACChart : ChartBase
    {
        /// <summary>
        /// Per-bar fast-minus-slow median SMA, read by bar index, so it must stay the same length
        /// as ComputeList.
        /// </summary>
        private List<decimal> ext3Buffer = new List<decimal>();

        /// <summary>
        /// Per-bar 5-bar SMA of ext3Buffer; the oscillator value is ext3Buffer minus this.
        /// </summary>
        private List<decimal> ext4Buffer = new List<decimal>();

        public ACChart()
        {
            Name = "AC";

            DecimalPlace = 2;

            DisplayName ="AC";

            HLineCollection.Add(0);
        }

        public override void InitParameter()
        {
            ResultList = new List<OutResult>()
            {
                new OutResult(){ Color=Color.White,DisplayName="下降",Name="Down"},
                new OutResult(){Name="UP",DisplayName="上升",Color= Color.Yellow }
            };
        }

        public override void Compute(int start)
        {
            lock (drawLock)
            {
                // A start past the computed bars falls back to a full recompute from bar 0.
                if (start > ComputeList.Count) { start = 0; }
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);
                ext3Buffer.RemoveRange(start, ext3Buffer.Count - start);
                ext4Buffer.RemoveRange(start, ext4Buffer.Count - start);
                var kCollection =Parent.KLineCollection;
                for(int i=start;i< kCollection.Count;i++)
                {
                    //加入郁闷表(AO=FastSMA(MEDIAN PRICE,5)-SlowSMA(MEDIAN PRICE,34))
                    var fastSma= ChartUitilty.SMA_MEDIAN(kCollection, 5, i);

                    var slowSma = ChartUitilty.SMA_MEDIAN(kCollection, 34, i);

                    ext3Buffer.Add(fastSma - slowSma);

                    // The average is taken after index i is added, so it includes the current bar.
                    var avgExt3 = ChartUitilty.SMA(ext3Buffer, 5, i);

                    ext4Buffer.Add(avgExt3);

                     decimal Up = 0;

                     decimal Down = 0;

                    {
                        if (i > 0)
                        {
                            var ac = ext3Buffer[i] - ext4Buffer[i];
                            var previousAc = ext3Buffer[i - 1] - ext4Buffer[i - 1];
                            // A rise fills Up and leaves Down at zero, while a fall or a tie does
                            // the opposite; for example 0.4 after 0.3 gives Up 0.4. Bar 0 leaves
                            // both at zero.
                            if (ac > previousAc)
                            {
                                Up = ac;

                                Down = 0;
                            }
                            else
                            {
                                Down = ac;

                                Up = 0;
                            }
                        }
                    }

                    // This order must match ResultList, which lists Down first.
                    decimal[] vals = new decimal[] { Down, Up };

                    List<DrawTypeModel> drawList = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> wordModels = new List<DrawWordModel>();
                    for (int j = 0; j < ResultList.Count; j++)
                    {
                        DrawTypeModel drawModel = new DrawTypeModel();
                        drawModel.DrawColor = ResultList[j].Color;

                        drawModel.Name = "DrawStrick";

                        drawModel.KeyCollection = new List<string>();
                        drawModel.KeyCollection.Add(ResultList[j].Name);
                        drawList.Add(drawModel);
                        computeItem[ResultList[j].Name] = vals[j];
                        wordModels.Add(new DrawWordModel() { DrawColor = ResultList[j].Color, Name = ResultList[j].Name, Value = vals[j] });
                    }
                    DrawTypeCollection.Add(drawList);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(wordModels);
                }
            }
        }

    }
}
