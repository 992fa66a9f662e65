/*
 * Compute runs the three stages bar by bar from start and keeps each stage's per-bar value in its
 * own list, so the next stage and later calls can read earlier bars. ChartUitilty.EMA is called
 * with a list, a period and the current index only after the value for bar i has been appended, so
 * the list it receives already contains index i. The summed value is stored under the single
 * MassIndex result and drawn as one white broken line.
 */
using System;
using MatchServer.Model;
using System.Collections.Generic;
using System.Drawing;



namespace MatchTrader.Frame.Core.Klines.Charts
{
   /// <summary>
   /// Mass Index from the high–low range: an EMA of the range, the ratio of that EMA to a second
   /// EMA of itself, then the sum of the ratio over the last n3 bars.
   /// </summary>
   public class MassIndexChart : ChartBase
    {
        /// <summary>
        /// These lists hold the per-bar high–low range, its first EMA, and the ratio of the first
        /// EMA to the second EMA, with index i for bar i.
        /// </summary>
        private List<decimal> highLowArray = new List<decimal>();
        private List<decimal> emaHighLowArray = new List<decimal>();
        private List<decimal> ema3Array = new List<decimal>();

        public MassIndexChart()
            : base()
        {
            DecimalPlace = 2;

            DisplayName = "MassIndex";

            Name = "MassIndex";
        }

        public override void InitParameter()
        {
            // There are three periods, each defaulting to 9 with range 2 to 200, used for the
            // first EMA, the second EMA and the sum length, and they are read by index in that
            // order.
            ParameterList = new List<Parameter>
            {
                new Parameter
                {
                    Default = 9,
                    Max =200,
                    Min=2,
                    Name="EMA周期",
                
                    Value =9
                },
                new Parameter
                {
                    Default = 9,
                    Max =200,
                    Min=2,
                    Name="Second周期",
          
                    Value =9                
                },
                new Parameter
                {
                    Default = 9,
                    Max = 200,
                    Min=2,
                    Name="SUM周期",
                                     
                    Value =9
                }   
            };

            ResultList = new List<OutResult>
            {
                new OutResult{
                    Color = Color.White,
                    DisplayName="Mass Index",
                    Name="MassIndex"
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

                // All three are trimmed at start so each Add below lands at index i.
                highLowArray.RemoveRange(start, highLowArray.Count - start);
                emaHighLowArray.RemoveRange(start, emaHighLowArray.Count - start);
                ema3Array.RemoveRange(start, ema3Array.Count - start);

                var klines = Parent.KLineCollection;
                int n = (int)ParameterList[0].Value;
                int n2 = (int)ParameterList[1].Value;
                int n3 = (int)ParameterList[2].Value;

                for (int i = start; i < klines.Count; i++)
                {
                    var data = klines[i];

                    // Appending before the EMA call lets EMA read the range at index i.
                    highLowArray.Add(data.High - data.Low);
                    decimal emaHighLow = ChartUitilty.EMA(highLowArray, n, i);

                    emaHighLowArray.Add(emaHighLow);
                    // The second EMA is taken over the first EMA's own series, which is why
                    // emaHighLowArray is appended first.
                    decimal ema2 = ChartUitilty.EMA(emaHighLowArray, n2, i);

                    // A zero second EMA, for example from bars with no range, gives a ratio of 0
                    // instead of a division error.
                    decimal ema3 = ema2 == 0 ? 0 : emaHighLow / ema2;
                    ema3Array.Add(ema3);

                    // The third stage sums the ratio over the last n3 bars (clipped at bar 0).
                    decimal sum = 0;
                    // Example: with n3 = 9 at i = 4, only indices 0 to 4 are summed, five terms,
                    // and from i = 8 on, nine terms are summed.
                    for (int j = System.Math.Max(0, i - n3 + 1); j <= i; j++) sum += ema3Array[j];

                    List<DrawTypeModel> models = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> wordModels = new List<DrawWordModel>();

                    DrawTypeModel model = new DrawTypeModel();
                    model.DrawColor = ResultList[0].Color;
                    model.Name = "BrokenLine";
                    model.KeyCollection = new List<string>();
                    model.KeyCollection.Add(ResultList[0].Name);

                    models.Add(model);

                    computeItem[ResultList[0].Name] = sum;

                    wordModels.Add(new DrawWordModel
                    {
                        DrawColor = ResultList[0].Color,
                        Name = ResultList[0].Name,
                        Value = sum
                    });




                    DrawTypeCollection.Add(models);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(wordModels);
                }
            }
        }

    }
}
