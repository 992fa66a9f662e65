using MatchServer.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// RSI指标
    /// </summary>
    public class RSIChart : ChartBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RSIChart()
        {
            DecimalPlace = 2;
            DisplayName = "RSI";
            Name = "RSI";
        }

        /// <summary>
        /// These hold the smoothed average gain and average loss for each bar. Bars after the first
        /// period+1 are derived from the previous entry, so truncation must match the rows.
        /// </summary>
        private List<decimal> PosBuffer = new List<decimal>();
        private List<decimal> NegBuffer = new List<decimal>();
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
               
                //RSI
                new OutResult(){Name="RSI",DisplayName="RSI",Color=Color.White}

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
            base.Compute(start);



            lock (drawLock)
            {
                // The start is clamped inside the lock, after base.Compute, and a start beyond the
                // stored rows falls back to bar 0.
                if (start > ComputeList.Count) { start = 0; }
                #region 删除脏数据
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);
                PosBuffer.RemoveRange(start, PosBuffer.Count - start);
                NegBuffer.RemoveRange(start, NegBuffer.Count - start);
                #endregion


                #region 填入新数据
                List<KLineModel> klines = Parent.KLineCollection;
                int period = (int)ParameterList[0].Value;



                for (int i = start; i < klines.Count; i++)
                {
                    decimal rsi = 0;
                    decimal currval, currneg, currpos;

                    currpos = 0;
                    currneg = 0;
                    currval = 0;


                    // For the first period+1 bars, the gains and losses from bar 0 to i are summed
                    // and divided by period. Bar 0 contributes no change.
                    if (i <= period)
                    {
                        for (int j = 0; j <= i; j++)
                        {
                            if (j == 0)
                            {
                                currval = 0;
                            }
                            else
                            {
                                currval = klines[j].Close - klines[j - 1].Close;
                            }         

                            if (currval > 0)
                            {
                                currpos = currpos + currval;
                            }
                            else
                            {
                                // A change of zero falls into this branch but adds nothing to
                                // either sum.
                                currneg = currneg - currval;
                            }

                        }
                        currpos = currpos / period;
                        currneg = currneg / period;
                    }
                    else
                    {
                        currval = klines[i].Close - klines[i - 1].Close;
                        if (currval > 0)
                        {
                            currpos = currval;
                        }
                        else
                        {
                            currneg = -currval;
                        }

                        // This is Wilder smoothing. For example, with period=14, a previous average
                        // gain of 1.0 and a gain of 2.4 today, the result is (1.0*13+2.4)/14 =
                        // 1.1.
                        currpos = (PosBuffer[i - 1] * (period - 1) + currpos) / period;
                        currneg = (NegBuffer[i - 1] * (period - 1) + currneg) / period;

                    }
                    PosBuffer.Add(currpos);
                    NegBuffer.Add(currneg);
                    // With no average loss the ratio is undefined: gains alone give the limit 100,
                    // no change at all gives 0.
                    if (currneg == 0)
                    {
                        rsi = currpos > 0 ? 100 : 0;
                    }
                    else
                    {
                        // For example, an average gain of 3 and an average loss of 1 give
                        // 100-100/4 = 75.
                        rsi = 100 - 100 / (1 + currpos / currneg);
                    }




                    List<DrawTypeModel> drawList = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> wordModels = new List<DrawWordModel>();
                    DrawTypeModel drawModel = new DrawTypeModel();
                    drawModel.DrawColor = ResultList[0].Color;
                    drawModel.Name = "BrokenLine";
                    drawModel.KeyCollection = new List<string>();
                    drawModel.KeyCollection.Add(ResultList[0].Name);
                    drawList.Add(drawModel);
                    
                    computeItem[ResultList[0].Name] = rsi;
                    wordModels.Add(new DrawWordModel() { DrawColor = ResultList[0].Color, Name = ResultList[0].Name, Value = rsi });



                    DrawTypeCollection.Add(drawList);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(wordModels);
                }

                #endregion


            }

        }

    }
}
