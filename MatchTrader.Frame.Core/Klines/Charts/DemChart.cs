/*
 * For each bar, the rise in high and the fall in low against the previous bar are kept in two
 * buffers, with negative moves counted as 0. Each buffer is passed through ChartUitilty.SMA with
 * the period parameter, and the output is the high part's share of the two averages' sum. Compute
 * works in two passes from start: the first pass appends buffer entries and the second reads them,
 * so the buffers hold bar i before any SMA asks for it. Results go into ComputeList,
 * DrawTypeCollection and DrawWordCollection, one entry per bar.
 */
using MatchServer.Model;
using System.Collections.Generic;

namespace MatchTrader.Frame.Core.Klines.Charts
{
   public class DemChart : ChartBase
    {

       /// <summary>
       /// Per-bar raw components kept across calls so an incremental recompute only appends from
       /// start onward; they must stay index-aligned with the bar collection.
       /// </summary>
       private List<decimal> extMaxBuffer = new List<decimal>();
       private List<decimal> extMinBuffer = new List<decimal>();

        public DemChart()
            : base()
        {
            DecimalPlace = 2;

            DisplayName ="Dem";
            Name ="Dem";
        }

        public override void InitParameter()
        {
            // There is a single period parameter, default 14, range 2 to 200.
            ParameterList = new List<Parameter>
            {
                new Parameter{
                    Default = 14,
                    Max = 200,
                    Name="周期",          
                    Min=2,
                    Value=14
                }          
            };

            ResultList = new List<OutResult>
            {
                new OutResult
                {
                    Color = System.Drawing.Color.White,
                    Name="Dem",
                    DisplayName="Dem"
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


                // The buffers are trimmed at the same start as the results, so the first loop's
                // Add for bar i lands at index i.
                extMaxBuffer.RemoveRange(start, extMaxBuffer.Count - start);
                extMinBuffer.RemoveRange(start, extMinBuffer.Count - start);

                var  klines = Parent.KLineCollection;
                int n = (int)ParameterList[0].Value;

                for (int i = start; i < klines.Count; i++)
                {
                    var data = klines[i];
                    // Bar 0 has no previous bar, so both of its components are 0.
                    if (i > 0)
                    {
                        // Example: a high of 12 after a previous high of 10 gives 2, while a lower
                        // high would be clipped to 0.
                        decimal extMax = data.High - klines[i - 1].High;

                        if (extMax < 0)
                        {
                            extMax = 0;
                        }

                        extMaxBuffer.Add(extMax);


                        // Example: a low of 8 after a previous low of 9 gives 1, while a higher
                        // low gives 0.
                        decimal extMin = klines[i - 1].Low - data.Low;
                        if (extMin < 0)
                        {
                            extMin = 0;
                        }

                        extMinBuffer.Add(extMin);
                    }
                    else
                    {
                        extMaxBuffer.Add(0);
                        extMinBuffer.Add(0);
                    }                 
                }

                // In this second pass every buffer entry up to the last bar already exists, so the
                // SMA calls can read index i.
                for (int i = start; i < klines.Count; i++)
                {
                    decimal SmaMax = ChartUitilty.SMA(extMaxBuffer, n, i);
                    decimal SmaMin = ChartUitilty.SMA(extMinBuffer, n, i);


                    var data = klines[i];

                    // Both averages are non-negative, so the result lies between 0 and 1, and when
                    // both are 0 it is set to 0 instead of dividing by zero. Example: averages of
                    // 2 and 1 give 2 / 3, about 0.67.
                    decimal dem = (SmaMax + SmaMin == 0) ? 0 : SmaMax / (SmaMax + SmaMin);

                    List<DrawTypeModel> models = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> wordModels = new List<DrawWordModel>();

                    DrawTypeModel model = new DrawTypeModel();
                    model.DrawColor = ResultList[0].Color;
                    model.Name = "BrokenLine";
                    model.KeyCollection = new List<string>();
                    model.KeyCollection.Add(ResultList[0].Name);

                    models.Add(model);

                    computeItem[ResultList[0].Name] = dem;

                    wordModels.Add(new DrawWordModel
                    {
                        DrawColor = ResultList[0].Color,
                        Name = ResultList[0].Name,
                        Value = dem
                    });




                    DrawTypeCollection.Add(models);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(wordModels);
                }
            }
            }
    }
}
