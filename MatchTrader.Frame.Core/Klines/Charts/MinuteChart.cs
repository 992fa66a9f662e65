/*
 * Traces each bar's close as a white line on the price panel, one entry per bar. Compute trims
 * ComputeList, DrawTypeCollection and DrawWordCollection back to start, then appends one item to
 * each for every bar from start on, so index i in all three refers to bar i. No parameters are
 * read, so the result depends only on the bars' closes.
 */
using MatchServer.Model;
using System.Collections.Generic;
using System.Drawing;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// Minute chart on the price panel: it draws a line through each bar's close.
    /// </summary>
    public class MinuteChart:ChartBase
    {

        public MinuteChart()
            : base()
        {
            DecimalPlace = 2;
   
            IsMainSection=true;

            DisplayName = "分时图";

            Name="Minute";
        }

        public override void Compute(int start)
        {
            lock (drawLock)
            {
                // A start beyond the cached count means everything is rebuilt from bar 0.
                if (start > ComputeList.Count)
                {
                    start = 0;
                }

                // When start equals the cached count, nothing is removed and only the new bars are
                // appended.
                ComputeList.RemoveRange(start, ComputeList.Count - start);

                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);

                var klines = Parent.KLineCollection;

                for (int i = start; i < klines.Count; i++)
                {
                    var data = klines[i];

                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    // The key "close" must match the KeyCollection entry below so the line can
                    // find its value.
                    computeItem.Add("close", data.Close);


                    // The value entry is added before the draw models, but each list still gets
                    // exactly one item per iteration, so they end at equal length.
                    this.ComputeList.Add(computeItem);


                    DrawTypeModel model = new DrawTypeModel();
                    // This draw type is DrawMinuteLine, not the BrokenLine used by the indicator
                    // charts.
                    model.Name = "DrawMinuteLine";
                    model.DrawColor = Color.White;
                    model.KeyCollection = new List<string>();
                    model.KeyCollection.Add("close");

                    List<DrawTypeModel> list = new List<DrawTypeModel>();
                    list.Add(model);

                    DrawTypeCollection.Add(list);

                    List<DrawWordModel> modelList = new List<DrawWordModel>();

                    modelList.Add(new DrawWordModel
                    {
                        DrawColor = Color.White,
                        Name = "收",
                        Value = data.Close
                    });

                    this.DrawWordCollection.Add(modelList);
                }
            }
            }
    }
}
