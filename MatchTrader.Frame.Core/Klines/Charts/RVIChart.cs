/*
 * Computes a relative vigor style oscillator and its signal line. For each bar in a window of
 * period bars, it takes a 1-2-2-1 weighted average of close minus open and of high minus low. The
 * earliest bars use shorter weight sets. The two sums over the window are divided to give one
 * value per bar, stored in rviBuffer. The signal applies the same 1-2-2-1 weighting to the last
 * four rviBuffer entries. Compute trims the rows and the buffer back to start under drawLock
 * before appending, and both series are drawn as lines.
 */
using MatchServer.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// RVI指标
    /// </summary>
    public class RVIChart : ChartBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RVIChart()
        {
            DecimalPlace = 2;
            DisplayName = "RVI";
            Name = "RVI";
        }
        /// <summary>
        /// Holds the oscillator value for each bar; the signal line reads the current entry and up
        /// to three before it by bar index.
        /// </summary>
        private List<decimal> rviBuffer = new List<decimal>();
        /// <summary>
        /// 初始化指标的参数
        /// </summary>
        public override void InitParameter()
        {

            #region 基础参数
            ParameterList = new List<Parameter>()
            {
             
               //周期
               new Parameter(){Default=14,Max=100,Min=2,Name="周期",Value=14}
            };
            #endregion

            #region 绘图参数
            ResultList = new List<OutResult>()
            {
               
                //RVI
                new OutResult(){Name="RVI",DisplayName="RVI",Color=Color.White},
                
                //信号线
                 new OutResult(){Name="Sign",DisplayName="Sign",Color=Color.Yellow},

            };
            #endregion
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <param name="start">
        /// 计算起始点
        /// </param>
        public override void Compute(int start)
        {
            // Starting past the stored rows is treated as a request for a full recompute from bar
            // 0.
            if (start > ComputeList.Count) { start = 0; }



            lock (drawLock)
            {

                #region 删除脏数据
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);
                rviBuffer.RemoveRange(start, rviBuffer.Count - start);
                #endregion


                #region 填入新数据
                List<KLineModel> klines = Parent.KLineCollection;
                // The window length comes from the single parameter, cast to int.
                int period = (int)ParameterList[0].Value;
                for (int i = start; i < klines.Count; i++)
                {
                    decimal denominator = 0;

                    decimal nominator = 0;
                    // The window spans period bars ending at i, clamped to bar 0.
                    int windowStart = i - period + 1;
                    if (windowStart < 0)
                    {
                        windowStart = 0;
                    }
                    // Each bar in the window adds its smoothed body and smoothed range to the two
                    // running sums.
                    for (int j = windowStart; j <= i; j++)
                    {
                        decimal nominatorValue = 0;        //nominator

                        decimal denominatorValue = 0;       //denominator
                        // Bars 0 to 2 lack three predecessors, so the weights shrink to 1, then
                        // 1+2 over 3, then 1+2+2 over 5.
                        if (j == 0)
                        {
                            nominatorValue = klines[j].Close - klines[j].Open;
                            denominatorValue = klines[j].High - klines[j].Low;
                        }
                        else if (j == 1)
                        {
                            nominatorValue = (klines[j].Close - klines[j].Open + 2 * (klines[j - 1].Close - klines[j - 1].Open)) / 3;
                            denominatorValue = (klines[j].High - klines[j].Low + 2 * (klines[j - 1].High - klines[j - 1].Low)) / 3;
                        }
                        else if (j == 2)
                        {
                            nominatorValue = (klines[j].Close - klines[j].Open + 2 * (klines[j - 1].Close - klines[j - 1].Open) + 2 * (klines[j - 2].Close - klines[j - 2].Open)) / 5;
                            denominatorValue = (klines[j].High - klines[j].Low + 2 * (klines[j - 1].High - klines[j - 1].Low) + 2 * (klines[j - 2].High - klines[j - 2].Low)) / 5;
                        }
                        else if (j > 2)
                        {
                            // For example, bodies of 0.6, 0.3, 0.3 and 0 from bar j back to j-3
                            // give (0.6+0.6+0.6+0)/6 = 0.3.
                            nominatorValue = (klines[j].Close - klines[j].Open + 2 * (klines[j - 1].Close - klines[j - 1].Open) + 2 * (klines[j - 2].Close - klines[j - 2].Open) + (klines[j - 3].Close - klines[j - 3].Open)) / 6;
                            denominatorValue = (klines[j].High - klines[j].Low + 2 * (klines[j - 1].High - klines[j - 1].Low) + 2 * (klines[j - 2].High - klines[j - 2].Low) + (klines[j - 3].High - klines[j - 3].Low)) / 6;
                        }

                        nominator = nominator + nominatorValue;

                        denominator = denominator + denominatorValue;


                    }

                    // When the ranges in the window sum to zero, the ratio is undefined, and the
                    // raw body sum is stored instead.
                    if (denominator != 0)
                    {
                        rviBuffer.Add(nominator / denominator);
                    }
                    else
                    {
                        rviBuffer.Add(nominator);
                    }

                    decimal signal = 0;
                    // The signal uses the same shrinking weights for the first three bars. For
                    // example, oscillator values 0.5, 0.2, 0.2 and 0.2 give (0.5+0.4+0.4+0.2)/6 =
                    // 0.25.
                    if (i == 0)
                    {
                        signal = rviBuffer[i];
                    }
                    else if (i == 1)
                    {
                        signal = (rviBuffer[i] + 2 * rviBuffer[i - 1]) / 3;
                    }
                    else if (i == 2)
                    {
                        signal = (rviBuffer[i] + 2 * rviBuffer[i - 1] + 2 * rviBuffer[i - 2]) / 5;
                    }
                    else if (i > 2)
                    {
                        signal = (rviBuffer[i] + 2 * rviBuffer[i - 1] + 2 * rviBuffer[i - 2] + rviBuffer[i - 3]) / 6;
                    }




                    // rviBuffer[i] is this bar's value only while the buffer held i entries before
                    // this bar's Add, which truncating to start keeps true.
                    decimal[] values = new decimal[] { rviBuffer[i], signal };

                    List<DrawTypeModel> drawList = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> wordModels = new List<DrawWordModel>();
                    // The loop runs over ResultList.Count, so ResultList must have no more entries
                    // than values (RVI, then Sign) in that order.
                    for (int j = 0; j < ResultList.Count; j++)
                    {
                        DrawTypeModel drawModel = new DrawTypeModel();
                        drawModel.DrawColor = ResultList[j].Color;
                        drawModel.Name = "BrokenLine";
                        drawModel.KeyCollection = new List<string>();
                        drawModel.KeyCollection.Add(ResultList[j].Name);
                        drawList.Add(drawModel);
                        computeItem[ResultList[j].Name] = values[j];
                        wordModels.Add(new DrawWordModel() { DrawColor = ResultList[j].Color, Name = ResultList[j].Name, Value = values[j] });
                    }

                    DrawTypeCollection.Add(drawList);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(wordModels);
                }





                #endregion
            }
        }
    }
}
