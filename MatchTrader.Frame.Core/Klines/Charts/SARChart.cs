/*
 * Computes a parabolic SAR drawn as circles in the main area. Each bar's stop comes from the
 * previous stop plus an acceleration factor times the distance to the previous bar's high or low.
 * A close through the new stop flips the direction and resets the factor. Under drawLock, the
 * stops, directions and factors are truncated back to start together with the rows. Compute then
 * resumes from the stored state of bar start-1 and appends one row, instruction and label per bar.
 */
using MatchServer.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// sar指标
    /// </summary>
    public class SARChart : ChartBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SARChart()
        {
            DecimalPlace = 2;
            IsMainSection = true;
            DisplayName = "SAR";
            Name = "SAR";
        }


        /// <summary>
        /// Holds the stop for each bar; every later bar reads the entry at i-1.
        /// </summary>
        private List<decimal> sarList = new List<decimal>();
        /// <summary>
        /// The direction (1 long, 0 short) and the factor after each bar, truncated with the rows,
        /// so that a call from start carries on from bar start - 1 as a call from 0 does.
        /// </summary>
        private List<int> longList = new List<int>();
        private List<decimal> afList = new List<decimal>();
        /// <summary>
        /// 初始化指标的参数
        /// </summary>
        public override void InitParameter()
        {

            #region 基础参数
            // Step is the factor increment per bar and the second value caps the factor; both are
            // decimals used without conversion.
            ParameterList = new List<Parameter>()
            { 
                 //步长
                new Parameter(){Name="步长",Value=0.02m,Min=0.01m,Max=0.2m,Default=0.02m},


                //最大长度
                new Parameter(){Default=0.2m,Max=0.5m,Min=0.01m,Value=0.2m,Name="最大长度"},
            };
            #endregion

            #region 绘图参数
            ResultList = new List<OutResult>()
            {
               
                //sar
                new OutResult(){Color=Color.Yellow,DisplayName="SAR",Name="SAR"},

            };
            #endregion
        }

        /// <summary>
        /// 计算函数
        /// </summary>
        /// <param name="start">
        /// 计算起始点
        /// </param>
        public override void Compute(int start)
        {
            if (start > ComputeList.Count) { start = 0; }



            lock (drawLock)
            {
                #region 删除脏数据
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);
                sarList.RemoveRange(start, sarList.Count - start);
                longList.RemoveRange(start, longList.Count - start);
                afList.RemoveRange(start, afList.Count - start);
                #endregion


                #region 填入新数据

                List<KLineModel> klines = Parent.KLineCollection;
                decimal step = ParameterList[0].Value;
                decimal max = ParameterList[1].Value;

                // The direction and the factor go on from the bar before start; bar 0 starts long.
                int isLong = start > 0 ? longList[start - 1] : 1;
                decimal AF = start > 0 ? afList[start - 1] : 0;
                for (int i = start; i < klines.Count; i++)
                {
                    decimal sar = 0;
                    // The first bar has no previous stop, so its own low is used and the factor
                    // stays at its starting value.
                    if (i == 0)
                    {
                        sar = klines[i].Low;
                        sarList.Add(sar);
                    }
                    else
                    {
                        decimal preSar = sarList[i - 1];
                        // The factor grows by step on each bar up to max; a turn starts it again.
                        if (AF < max)
                        {
                            AF = Math.Min(max, AF + step);
                        }
                        // In a short phase the stop moves toward the previous bar's high by AF
                        // times the distance; for example, a stop of 100, a high of 98 and AF 0.02
                        // give 99.96.
                        if (isLong == 0)
                        {
                            decimal distance = klines[i - 1].High - preSar;
                            sar = preSar + AF * distance;
                            if (klines[i].Close > sar)
                            {
                                isLong = 1;
                                // After a flip the factor is 0, so the next bar's increment brings
                                // it back to exactly step.
                                AF = 0;
                            }
                            else
                            {
                                isLong = 0;
                            }
                            sarList.Add(sar);
                        }
                        else
                        {
                            // In a long phase the stop moves toward the previous bar's low; for
                            // example, a stop of 100, a low of 105 and AF 0.02 give 100.1, and a
                            // close of 99 would then flip to short.
                            decimal distance = klines[i - 1].Low - preSar;
                            sar = preSar + AF * distance;
                            if (klines[i].Close < sar)
                            {
                                isLong = 0;
                                AF = 0;
                            }
                            else
                            {
                                isLong = 1;
                            }
                            sarList.Add(sar);
                        }

                    }
                    // Direction and factor are recorded after this bar's flip, so the state at
                    // index i is what bar i+1 starts from.
                    longList.Add(isLong);
                    afList.Add(AF);



                    List<DrawTypeModel> drawList = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> wordModels = new List<DrawWordModel>();
                    DrawTypeModel drawModel = new DrawTypeModel();
                    drawModel.DrawColor = ResultList[0].Color;
                    // The stop is drawn as "Circle" markers rather than a connected line.
                    drawModel.Name = "Circle";
                    drawModel.KeyCollection = new List<string>();
                    drawModel.KeyCollection.Add(ResultList[0].Name);
                    drawList.Add(drawModel);
                    computeItem[ResultList[0].Name] = sar;
                    wordModels.Add(new DrawWordModel() { DrawColor = ResultList[0].Color, Name = ResultList[0].Name, Value = sar });



                    DrawTypeCollection.Add(drawList);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(wordModels);
                }
                #endregion


            }

        }
    }
}
