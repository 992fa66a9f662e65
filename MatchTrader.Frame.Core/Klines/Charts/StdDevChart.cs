using MatchServer.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// StdDevChart标准差
    /// </summary>
    public class StdDevChart : ChartBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public StdDevChart()
        {
            DecimalPlace = 2;
            DisplayName = "标准差";
            Name = "StdDev";
        }
        /// <summary>
        /// This holds the SMA for each bar, index-aligned with the bars. Deviations in the window
        /// ending at bar i are measured against the SMA at i.
        /// </summary>
        private List<decimal> MovingBuffer = new List<decimal>();
        /// <summary>
        /// 初始化指标的参数
        /// </summary>
        public override void InitParameter()
        {

            #region 基础参数
            ParameterList = new List<Parameter>()
            { 
               //均线周期 
               new Parameter(){Default=20,Max=30,Min=2,Name="均线周期",Value=20}

            };
            #endregion

            #region 绘图参数
            ResultList = new List<OutResult>()
            {
               
                //标准差
                new OutResult(){Color=Color.White,Name="StdDev",DisplayName="StdDev"}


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
            // A start beyond the stored rows falls back to a full rebuild from bar 0.
            if (start > ComputeList.Count) { start = 0; }


            lock (drawLock)
            {

                #region 删除脏数据
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);
                // The buffer is truncated with the rows because the deviation loop reads back into
                // earlier entries.
                MovingBuffer.RemoveRange(start, MovingBuffer.Count - start);
                #endregion




                #region 填入新数据

                int N = (int)ParameterList[0].Value;
                List<KLineModel> klines = Parent.KLineCollection;
                for (int i = start; i < klines.Count; i++)
                {
                    decimal ma = ChartUitilty.SMA(klines, N, i);

                    // The value is appended before the loop so that MovingBuffer[i] exists when j
                    // reaches i.
                    MovingBuffer.Add(ma);
                    KLineModel k = klines[i];

                    decimal stdDev = 0;
                    // Bar 0 always reports 0.
                    if (i > 0)
                    {
                        decimal sumSq = 0;
                        int windowStart = i - N + 1;
                        windowStart = windowStart < 0 ? 0 : windowStart;
                        // The squared deviations over the N bars ending at i are summed and divided
                        // by N, with each close compared to the SMA at i. For example, deviations
                        // of 1, -1 and 2 give a sum of 6, so with N=3 the result is sqrt(2), about
                        // 1.41.
                        for (int j = windowStart; j <= i; j++)
                        {
                            decimal diff = klines[j].Close - MovingBuffer[i];
                            sumSq += diff * diff;
                        }
                        // The sum passes through double for Math.Sqrt, so the result carries
                        // double precision rather than decimal precision.
                        stdDev = (decimal)Math.Sqrt((double)sumSq / N);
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
                    computeItem[ResultList[0].Name] = stdDev;
                    wordModels.Add(new DrawWordModel() { DrawColor = ResultList[0].Color, Name = ResultList[0].Name, Value = stdDev });

                    DrawTypeCollection.Add(drawList);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(wordModels);
                }
                #endregion


            }
        }

    }
}
