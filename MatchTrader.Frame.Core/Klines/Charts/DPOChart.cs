/*
 * For each bar from start onward, Compute stores the close minus ChartUitilty.SMA over the bar
 * collection with the single period parameter, as one white broken-line series. InitParameter must
 * run first, because Compute reads the period from ParameterList[0] and the series name and colour
 * from ResultList[0].
 */
using MatchServer.Model;
using System.Collections.Generic;
using System.Drawing;

namespace MatchTrader.Frame.Core.Klines.Charts
{
  public  class DPOChart : ChartBase
    {
        public DPOChart()
            : base()
        {
            DecimalPlace = 2;

            DisplayName = "DPO";

            Name = "DPO";
        }


        public override void InitParameter()
        {
            // There is one period parameter, default 14, allowed 2 to 200, and Compute casts its
            // Value to int.
            ParameterList = new List<Parameter>
            {
                new Parameter{
                    Value = 14,
                    Min=2,
                    Name="周期",
                    Max=200,
                    Default=14                  
                }          
            };

            ResultList = new List<OutResult>
                    {
                        new OutResult
                        {
                            DisplayName = "DPO",
                            Name="DPO",
                            Color = Color.White
                        }
                    };
        }


        public override void Compute(int start)
        {
            lock (drawLock)
            {
                // A start past the stored results cannot be resumed from, so everything is
                // recomputed from bar 0; otherwise results before start are kept.
                if (start > ComputeList.Count)
                {
                    start = 0;
                }

                // Trimming all three lists to start keeps them index-aligned with the bars, so
                // each Add at the end of the loop lands at position i.
                ComputeList.RemoveRange(start, ComputeList.Count - start);

                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);

                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);

                var klines = Parent.KLineCollection;

                int n = (int)ParameterList[0].Value;

                for (int i = start; i < klines.Count; i++)
                {
                    var data = klines[i];

                    // Example: a close of 105 with an SMA value of 100 gives a DPO of 5, and a
                    // close below the average gives a negative value.
                    decimal dpo = data.Close - ChartUitilty.SMA(klines, n, i);

                    List<DrawTypeModel> models = new List<DrawTypeModel>();

                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();

                    List<DrawWordModel> wordModels = new List<DrawWordModel>();

                    // Each bar gets its own draw list, value dictionary and label list, and the
                    // draw model's KeyCollection holds the same name that is used as the
                    // computeItem key.
                    DrawTypeModel drawModel = new DrawTypeModel();
                    drawModel.DrawColor = ResultList[0].Color;
                    drawModel.Name = "BrokenLine";
                    drawModel.KeyCollection = new List<string>();
                    drawModel.KeyCollection.Add(ResultList[0].Name);

                    models.Add(drawModel);

                    computeItem[ResultList[0].Name] = dpo;

                    wordModels.Add(new DrawWordModel
                    {
                        DrawColor = ResultList[0].Color,
                        Name = ResultList[0].Name,
                        Value = dpo
                    });


                    DrawTypeCollection.Add(models);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(wordModels);
                }
            }
            }
    }
}
