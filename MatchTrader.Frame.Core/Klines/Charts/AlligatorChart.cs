/*
 * Computes three smoothed moving averages of the median price for the main price section, one for
 * each period parameter. Each bar's median is appended to highLowList first, then SMMA reads that
 * list at the bar's index once per period. Compute(start) trims the outputs and the median list to
 * start and recomputes onward while holding drawLock.
 */
using MatchServer.Model;
using System.Collections.Generic;
using System.Drawing;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// 鳄鱼指标
    /// </summary>
    public class AlligatorChart : ChartBase
    {
        /// <summary>
        /// Holds the median price (High + Low) / 2 per bar; SMMA reads it by bar index, so it is
        /// trimmed to start along with the outputs.
        /// </summary>
        private List<decimal> highLowList = new List<decimal>();

        public AlligatorChart() {
            Name = "Alligator";

            DecimalPlace = 2;

            IsMainSection = true;

            DisplayName = "鳄鱼指标";

        }

        public override void InitParameter()
        {
            // Parameters feed the outputs in order: the first period goes to UP, the second to
            // Middle and the third to Down, each limited to 2 through 15.
            ParameterList = new List<Parameter>()
            {
                new Parameter(){Value=8,Name="上颚周期",Min=2,Max=15,Default=8},
                new Parameter(){Value=5,Name="牙齿周期",Min=2,Max=15,Default=5},
                new Parameter(){Value=3,Name="下颚周期",Min=2,Max=15,Default=3},

            };

            ResultList = new List<OutResult>()
            {
                new OutResult(){Color=Color.White,DisplayName="上颚",Name="UP"},
                new OutResult(){Color=Color.Yellow,DisplayName="牙齿",Name="Middle"},
                new OutResult(){Color=Color.FromArgb(185,54,186),DisplayName="下颚",Name="Down"}
            };
        }

        public override void Compute(int start)
        {
            lock (drawLock)
            {
                // A start past the computed bars falls back to a full recompute.
                if (start > ComputeList.Count) { start = 0; }
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);
                highLowList.RemoveRange(start, highLowList.Count - start);

                var kCollection = Parent.KLineCollection;
                var up = (int)ParameterList[0].Value;
                var middle = (int)ParameterList[1].Value;
                var down = (int)ParameterList[2].Value;
                for (int i = start; i < kCollection.Count; i++)
                {
                    var kItem = kCollection[i];
                    // The median is added before the SMMA calls so that index i exists; high 12
                    // and low 10 store 11.
                    highLowList.Add((kItem.High + kItem.Low) / 2);
                    // All three calls read the same list and differ only in their period.
                    var upVal= ChartUitilty.SMMA(highLowList, up, i);
                    var middleVal = ChartUitilty.SMMA(highLowList, middle, i);
                    var downVal = ChartUitilty.SMMA(highLowList, down, i);

                    // This order must match ResultList: UP, Middle, Down.
                    decimal[] vals = new decimal[] { upVal, middleVal, downVal };

                    List<DrawTypeModel> drawList = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> wordModels = new List<DrawWordModel>();
                    for (int j = 0; j < ResultList.Count; j++)
                    {
                        DrawTypeModel drawModel = new DrawTypeModel();
                        drawModel.DrawColor = ResultList[j].Color;
                        drawModel.Name = "BrokenLine";
                        drawModel.KeyCollection = new List<string>();
                        drawModel.KeyCollection.Add(ResultList[j].Name);
                        drawList.Add(drawModel);
                        // The output Name serves as both the value key and the draw key, so
                        // renaming an output changes both together.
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
