/*
 * Computes MACD from two ChartUitilty.EMA series of the bars with periods SHORT and LONG, taking
 * DIFF as their difference and DEA from ChartUitilty.EMA_SUB with period M. The MACD value is
 * twice DIFF minus DEA. DIFF and DEA are drawn as broken lines, and MACD is drawn as a DrawStrick
 * item that is red when MACD is 0 or more and COLOR_YIN when it is negative. ParameterList is
 * ordered LONG, SHORT, M, and ResultList DIFF, DEA, MACD, and Compute reads both by index.
 */
using MatchServer.Model;
using System.Collections.Generic;
using System.Drawing;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    public class MACDChart : ChartBase
    {
        /// <summary>
        /// This colour is used for negative MACD values and is also the MACD output's colour in
        /// ResultList.
        /// </summary>
        private Color COLOR_YIN = Color.FromArgb(0, 255, 255);
        public MACDChart()
            : base()
        {
            DecimalPlace = 2;
            _MaxMinStep = (decimal)0.0001;

            DisplayName = "MACD";

            Name = "MACD";

            HLineCollection.Add(0);
        }

        public override void InitParameter()
        {

            // LONG defaults to 26 (range 20 to 100), SHORT to 12 (5 to 40) and M to 9 (2 to 60).
            Parameter longParameter = new Parameter
            {
                Default = 26,
                Min = 20,
                Max = 100,
                Value = 26,
                Name = "LONG",
            };

            Parameter shortParameter = new Parameter
            {
                Default = 12,
                Value = 12,
                Min = 5,
                Max = 40,
                Name = "SHORT"
            };

            Parameter mParameter = new Parameter { 
                Default=9,
                Min=2,
                Max=60,
                Value=9,
                Name="M",
            };

            ParameterList = new List<Parameter>
            {
            
        longParameter,shortParameter,mParameter
            };

            OutResult diff = new OutResult
            {
                Color = Color.White,
                DisplayName = "DIFF",
                Name = "DIFF"
            };

            OutResult dea = new OutResult
            {
                Color = Color.Yellow,
                DisplayName = "DEA",
                Name = "DEA",

            };

            OutResult macd = new OutResult
            {
                Color = COLOR_YIN,
                DisplayName = "MACD",
                Name = "MACD"
            };

            ResultList = new List<OutResult>
            {
                diff,dea,macd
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

                var klines = Parent.KLineCollection;

                // Parameters are read by position: index 1 is SHORT, index 0 is LONG and index 2
                // is M, matching the list order in InitParameter.
                int shortN = (int)ParameterList[1].Value;
                int longN = (int)ParameterList[0].Value;
                int M = (int)ParameterList[2].Value;

                // Both EMAs are recomputed over every bar on each call, even when start is greater
                // than 0; they are indexed by absolute bar position below.
                List<decimal> shortEma = ChartUitilty.EMA(klines, shortN);
                List<decimal> longEma = ChartUitilty.EMA(klines, longN);
                // Each bar's DEA is read from this list at the bar's index, and EMA_SUB receives
                // both EMA series and M.
                List<decimal> subEma = ChartUitilty.EMA_SUB(shortEma, longEma, M);

                for (int i = start; i < klines.Count; i++)
                {
                    // Example: a short EMA of 10.5 and a long EMA of 10.2 give a DIFF of 0.3, and
                    // with a DEA of 0.1 the MACD value is 2 × 0.2 = 0.4.
                    decimal diff = shortEma[i] - longEma[i];
                    decimal dea = subEma[i];
                    decimal macd = 2 * (diff - dea);


                    List<DrawTypeModel> models = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> wordModels = new List<DrawWordModel>();

                    DrawTypeModel diffM = new DrawTypeModel();
                    diffM.DrawColor = ResultList[0].Color;
                    diffM.KeyCollection = new List<string>();
                    diffM.KeyCollection.Add(ResultList[0].Name);
                    diffM.Name = "BrokenLine";

                    DrawTypeModel deaM = new DrawTypeModel();
                    deaM.DrawColor = ResultList[1].Color;
                    deaM.KeyCollection = new List<string>();
                    deaM.KeyCollection.Add(ResultList[1].Name);
                    deaM.Name = "BrokenLine";

                    // A MACD of exactly 0 stays red and only negative values switch to COLOR_YIN,
                    // and the label below uses the same colour.
                    Color _color = Color.Red;
                    if (macd < 0)
                    {
                        _color = COLOR_YIN;
                    }
                    DrawTypeModel macdM = new DrawTypeModel();
                    macdM.DrawColor = _color;
                    macdM.KeyCollection = new List<string>();
                    macdM.KeyCollection.Add(ResultList[2].Name);
                    macdM.Name = "DrawStrick";

                    models.Add(diffM);
                    models.Add(deaM);
                    models.Add(macdM);

                    // Add throws on a repeated key, so the three result names must stay distinct.
                    computeItem.Add(ResultList[0].Name, diff);
                    computeItem.Add(ResultList[1].Name, dea);
                    computeItem.Add(ResultList[2].Name, macd);

                    // Label names are literal strings rather than ResultList names, and they match
                    // the names set in InitParameter.
                    DrawWordModel wdiff = new DrawWordModel
                    {
                        DrawColor = ResultList[0].Color,
                        Name = "DIFF",
                        Value = diff
                    };

                    DrawWordModel wdea = new DrawWordModel
                    {
                        DrawColor = ResultList[1].Color,
                        Name = "DEA",
                        Value = dea
                    };

                    DrawWordModel wmacd = new DrawWordModel
                    {
                        DrawColor = _color,
                        Name = "MACD",
                        Value = macd
                    };

                    wordModels.Add(wdiff);
                    wordModels.Add(wdea);
                    wordModels.Add(wmacd);

                    DrawTypeCollection.Add(models);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(wordModels);
                }
            }
            }
    }
}
