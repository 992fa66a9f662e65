/*
 * Computes an OsMA histogram. For each bar from start, the gap between a fast and a slow
 * ChartUitilty.EMA of the bars is appended to MACDList. A second EMA of that buffer, with the
 * third period, then gives a signal value. The difference minus the signal is stored and drawn as
 * a "DrawStrick" bar. MACDList holds one difference per bar and is cut back together with the
 * output rows under drawLock, so a recompute from start reuses the earlier differences.
 */
using MatchServer.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// osMA指标
    /// </summary>
    public class OsMAChart : ChartBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public OsMAChart()
        {
            DecimalPlace = 2;
            DisplayName = "osMA";
            Name = "OsMA";
        }


        /// <summary>
        /// Holds the fast-minus-slow difference for every bar computed so far, indexed by bar.
        /// </summary>
        private List<decimal> MACDList = new List<decimal>();

        /// <summary>
        /// 初始化指标的参数
        /// </summary>
        public override void InitParameter()
        {

            #region 基础参数
            ParameterList = new List<Parameter>()
            { 
                 //快周期
                new Parameter(){Value=12,Min=2,Name="快周期",Max=200,Default=12},

                //慢周期
                new Parameter(){Value=26,Min=2,Name="慢周期",Max=200,Default=26},

                //macd均线周期
                new Parameter(){Value=9,Min=2,Name="MACD_SMA",Max=200,Default=9},
            };
            #endregion

            #region 绘图参数
            ResultList = new List<OutResult>()
            {
               
                //osMA柱
                new OutResult(){DisplayName="osMA",Name="osMA",Color=Color.White}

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
            // A start past the stored rows cannot be truncated to, so all bars are recomputed from
            // 0.
            if (start > ComputeList.Count) { start = 0; }


            lock (drawLock)
            {

                #region 删除脏数据
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);
                // The buffer is cut back to start with the rows, because the EMA at bar i reads its
                // earlier entries.
                MACDList.RemoveRange(start, MACDList.Count - start);
                #endregion




                #region 填入新数据

                List<KLineModel> klines = Parent.KLineCollection;
                // N is the fast period (first parameter), F the slow period and P the signal
                // period; all are cast to int.
                int N = (int)ParameterList[0].Value;
                int F = (int)ParameterList[1].Value;
                int P = (int)ParameterList[2].Value;




                for (int i = start; i < klines.Count; i++)
                {




                    // The slow EMA uses F and the fast one N, so diff is positive when the fast
                    // average is above the slow one.
                    decimal slowEma = ChartUitilty.EMA(klines, F, i);
                    decimal fastEma = ChartUitilty.EMA(klines, N, i);
                    decimal diff = fastEma - slowEma;
                    //add to macds for next ma calculation
                    MACDList.Add(diff);
                    // Index i refers to the difference just added only while MACDList held exactly
                    // i entries before the Add, which the truncation to start provides.
                    decimal dea = ChartUitilty.EMA(MACDList, P, i);

                    // For example, a fast EMA of 10.5 and a slow one of 10.2 give a diff of 0.3;
                    // with a signal of 0.1 the bar height is 0.2.
                    decimal macd = diff - dea;




                    List<DrawTypeModel> drawList = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> wordModels = new List<DrawWordModel>();
                    DrawTypeModel drawModel = new DrawTypeModel();
                    drawModel.DrawColor = ResultList[0].Color;
                    drawModel.Name = "DrawStrick";
                    drawModel.KeyCollection = new List<string>();
                    drawModel.KeyCollection.Add(ResultList[0].Name);
                    drawList.Add(drawModel);


                 
                    computeItem[ResultList[0].Name] = macd;
                    wordModels.Add(new DrawWordModel() { DrawColor = ResultList[0].Color, Name = ResultList[0].Name, Value = macd });

                    DrawTypeCollection.Add(drawList);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(wordModels);
                }


                #endregion


            }
        }
    }
}
