/*
 * Computes two envelope lines around the n-bar simple average for each bar from start onward.
 * Compute trims its cached lists back to start, then appends one entry per bar to ComputeList,
 * DrawTypeCollection and DrawWordCollection, so index i in each refers to bar i. Compute reads the
 * period and percentage from ParameterList and the line names and colors from ResultList, which
 * InitParameter fills.
 */
using MatchServer.Model;
using System.Collections.Generic;
using System.Drawing;

namespace MatchTrader.Frame.Core.Klines.Charts
{
   /// <summary>
   /// Envelope drawn on the price panel: two lines a fixed percentage above and below the n-bar
   /// simple average.
   /// </summary>
   public class EnvChart : ChartBase
    {
        public EnvChart()
            : base()
        {
            DecimalPlace = 2;
            IsMainSection = true;

            DisplayName = "Env";

            Name = "Env";
        }

        public override void InitParameter()
        {
            ParameterList = new List<Parameter>
            {
            
                new Parameter
                {
                    // The period is bounded 2 to 50, lower than the other charts' 200; Compute
                    // casts the decimal Value to int, dropping any fraction.
                    Default=14,
                    Max=50,
                    Min=2,
                    Name="周期",
 
                    Value=14,
                    
                },
                new Parameter{
                    Value = (decimal)0.1,
                    Min=(decimal)0.1,
                    Name="背离",
                    Max=100,
                    Default=(decimal)0.1
                }          
            };

            // Up comes first and down second; Compute's values array follows this order, and each
            // Name becomes a key in ComputeList.
            ResultList = new List<OutResult>
            {
                new OutResult{
                    Name="up",
                    DisplayName="上包线",
                    Color=Color.White
                },
                new OutResult{
                    Color=Color.Yellow,
                    DisplayName="下包线",
                    Name="down"
                }
            };
        }



        public override void Compute(int start)
        {
            // Trimming and refilling all happen inside drawLock, so other code taking the same
            // lock sees the three lists only at equal lengths.
            lock (drawLock)
            {

                // A start beyond the cached count means everything is recomputed from bar 0.
                if (start > ComputeList.Count)
                {
                    start = 0;
                }

                // When start equals the cached count, nothing is removed and only the new bars are
                // appended.
                ComputeList.RemoveRange(start, ComputeList.Count - start);

                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);

                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);

                int n = (int)ParameterList[0].Value;

                // The second parameter is a percentage, not a fraction; 0.1 means 0.1 %.
                decimal k = ParameterList[1].Value;

                var klines = Parent.KLineCollection;

                for (int i = start; i < klines.Count; i++)
                {
                    decimal sma = ChartUitilty.SMA(klines, n, i);

                    var data = klines[i];

                    // Example: k = 10 and average 200 give up = 1.1 * 200 = 220 and down = 0.9 *
                    // 200 = 180.
                    decimal up = ((k / 100) + 1) * sma;
                    // With k at its maximum of 100, the lower line is 0 for every bar.
                    decimal down = (1 - (k / 100)) * sma;

                    List<DrawTypeModel> models = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> wordModels = new List<DrawWordModel>();

                    // Order must match ResultList: index 0 is up, index 1 is down.
                    decimal[] values = new decimal[2] { up, down };

                    // Each result gets a BrokenLine draw model, a ComputeList value and a label,
                    // all keyed by the same Name, so the line can look up its value.
                    for (int j = 0; j < ResultList.Count; j++)
                    {
                        DrawTypeModel model = new DrawTypeModel();
                        model.DrawColor = ResultList[j].Color;
                        model.Name = "BrokenLine";
                        model.KeyCollection = new List<string>();
                        model.KeyCollection.Add(ResultList[j].Name);

                        models.Add(model);

                        computeItem[ResultList[j].Name] = values[j];

                        wordModels.Add(new DrawWordModel
                        {
                            DrawColor = ResultList[j].Color,
                            Name = ResultList[j].Name,
                            Value = values[j]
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
