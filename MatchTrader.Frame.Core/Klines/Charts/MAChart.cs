/*
 * Draws up to four moving averages of the close on the main section, one per parameter, each named
 * "MA" plus its period. Compute updates each average from the previous bar's stored value in
 * ComputeList instead of re-summing the window. For that to work, ComputeList entry i - 1 must
 * hold the average under the same key when bar i is computed. A parameter whose Value is 0 or less
 * is skipped on every bar, leaving no key, draw model or label for it.
 */
using System;
using System.Linq;
using MatchServer.Model;
using System.Collections.Generic;
using System.Drawing;



namespace MatchTrader.Frame.Core.Klines.Charts
{
    public class MAChart : ChartBase
    {
        public MAChart()
            : base()
        {
            DecimalPlace = 2;
            IsMainSection = true;

            DisplayName = "MA";

            Name = "MA";
        }

        public override void InitParameter()
        {

          
            // The four periods default to 5, 10, 20 and 60, each allowed 0 to 600, and a value of
            // 0 turns that line off in Compute.
            ParameterList = new List<Parameter>
            {
                new Parameter{
                    Default = 5,
                    Max=600,
                    Min=0,
                    Name="日均线",
                    Value=5
                },
                new Parameter
                {
                    Default=10,
                    Max=600,
                    Min=0,
                    Name="日均线",
                    Value=10
                },
                new Parameter
                {
                    Default=20,
                    Max=600,
                    Min=0,
                    Name="日均线",
                    Value=20
                },
                new Parameter
                {
                    Default=60,
                    Max=600,
                    Min=0,
                    Name="日均线",
                    Value=60
                }
            };

            // Ten colours are available and one is taken per parameter by index, so the array
            // covers up to ten parameters.
            Color[] colorArray = new Color[]
            {
                Color.FromArgb(250,250,250),
                Color.FromArgb(255,255,0),
                Color.FromArgb(255,0,255),
                Color.FromArgb(0,255,0),
                Color.Blue,
                Color.Gray,
                Color.Pink,
                Color.PeachPuff,
                Color.PaleGreen,
                Color.Orange
            };
       

            // Names are built from each period's Value, so period 5 gives "MA5", and Compute uses
            // these names as dictionary keys.
            List<OutResult> outList = new List<OutResult>();

            for (int i = 0; i < ParameterList.Count; i++)
            {
                outList.Add(new OutResult
                {
                    Color = colorArray[i],
                    DisplayName = "MA" + ParameterList[i].Value.ToString(),
                    Name = "MA" + ParameterList[i].Value.ToString()
                });
            }

            ResultList = outList;

        }

        public override void Compute(int start)
        {
            // A start beyond the stored results forces a full recompute from bar 0, and this check
            // runs before the lock is taken.
            if (start > ComputeList.Count)
            {
                start = 0;
            }

            lock (drawLock)
            {
                ComputeList.RemoveRange(start, ComputeList.Count - start);

                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);

                var klines = Parent.KLineCollection;

                for (int i = start; i < klines.Count; i++)
                {
                    var data = klines[i];

                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();

                    List<DrawTypeModel> models = new List<DrawTypeModel>();

                    List<DrawWordModel> wordModels = new List<DrawWordModel>();

                    for (int j = 0; j < ParameterList.Count; j++)
                    {
                        if (ParameterList[j].Value > 0)
                        {
                            int n = (int)ParameterList[j].Value;

                            decimal lastSma = 0;
                            decimal removeClose = 0;
                            decimal close = 0;

                            // Bar 0 starts from 0, so its average is just its own close.
                            if (i > 0)
                            {
                                // This lookup relies on ComputeList[i - 1] having the key, which
                                // holds because each parameter is either active or skipped on
                                // every bar.
                                lastSma = ComputeList[i - 1][ResultList[j].Name];//获取之前MA
                            }

                            // From i = n on, the close that leaves the n-bar window is the one n
                            // bars back.
                            if (i >= n)
                            {
                                removeClose = klines[i - n].Close;

                            }
                            // Before the window is full, the average is taken over all bars so
                            // far. Example: a previous average of 10 over two bars and a close of
                            // 13 at i = 2 give (20 + 13) / 3 = 11.
                            if (i < n)
                            {
                                close = (lastSma * (decimal)(i) + data.Close) / (decimal)(i + 1);
                            }
                            else
                            {
                                // Once the window is full it slides: with n = 5, a previous
                                // average of 20, a new close of 25 and a leaving close of 15, (100
                                // + 25 - 15) / 5 = 22.
                                close = (lastSma * (decimal)n + data.Close - removeClose) / (decimal)n;
                            }

                            computeItem[ResultList[j].Name] = close;

                            DrawTypeModel model = new DrawTypeModel();
                            model.DrawColor = ResultList[j].Color;
                            model.KeyCollection = new List<string>();
                            model.KeyCollection.Add(ResultList[j].Name);
                            model.Name = "BrokenLine";

                            models.Add(model);


                            wordModels.Add(new DrawWordModel
                            {

                                DrawColor = ResultList[j].Color,
                                Name = ResultList[j].Name,
                                Value = close
                            });
                        }
                    }

                    DrawTypeCollection.Add(models);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(wordModels);
                }
            }
        }

    }
}
