/*
 * Computes the rate of change: each bar's percentage move in close against the bar N earlier, plus
 * an M-bar ChartUitilty.SMA of those values. Compute trims the rows and rocList back to start
 * under drawLock. For each later bar, it appends the ROC to rocList so the average can read it by
 * bar index. Both values are then stored, drawn as "BrokenLine" series and labelled.
 */
using MatchServer.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// ROC Rate of Change
    /// </summary>
    public class ROCChart : ChartBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ROCChart()
        {
            DecimalPlace = 2;
            DisplayName = "ROC";
            Name = "ROC";
        }


        /// <summary>
        /// Holds the ROC of every computed bar, indexed by bar, as the input for the moving
        /// average.
        /// </summary>
        private List<decimal> rocList = new List<decimal>();
        /// <summary>
        /// 初始化指标的参数
        /// </summary>
        public override void InitParameter()
        {

            #region 基础参数
            ParameterList = new List<Parameter>()
            { 

                //ROC周期
                new Parameter(){Default=12,Max=100,Min=1,Name="N",Value=12},

                 //MAROC均线周期
                new Parameter(){Value=6,Name="M",Min=1,Max=50,Default=6}
            };
            #endregion

            #region 绘图参数
            ResultList = new List<OutResult>()
            {
               
                //ROC
                new OutResult(){Color=Color.White ,DisplayName="ROC",Name="ROC"},
               
                 //ROCMA
                new OutResult(){Color=Color.Green,DisplayName="ROCMA",Name="ROCMA"}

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

            // A start beyond the computed rows resets to a full rebuild from bar 0, since
            // RemoveRange cannot take a negative count.
            if (start > ComputeList.Count) { start = 0; }

            lock (drawLock)
            {

                #region 删除脏数据
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);
                rocList.RemoveRange(start, rocList.Count - start);
                #endregion

                #region 填入新数据

                List<KLineModel> klines = Parent.KLineCollection;
                // N is the lookback for the change and M the averaging length; both come from
                // Value cast to int.
                int N = (int)ParameterList[0].Value;
                int M = (int)ParameterList[1].Value;
                for (int i = start; i < klines.Count; i++)
                {

                    KLineModel k = klines[i];
                    // The reference bar lies N bars back and is clamped to bar 0 for the first
                    // bars, which makes early ROC values shorter-range.
                    int referenceIndex = i - N;
                    if (referenceIndex < 0)
                    {
                        referenceIndex = 0;
                    }


                    // For example, a close of 110 against a reference close of 100 gives
                    // (110-100)/100*100 = 10; bar 0 compares with itself and gives 0.
                    decimal roc = (k.Close - klines[referenceIndex].Close) / klines[referenceIndex].Close * 100;
                    rocList.Add(roc);
                    // The SMA is taken over rocList at index i, which is this bar's ROC only if
                    // rocList held i entries before the Add.
                    decimal rocma = ChartUitilty.SMA(rocList, M, i);



                    List<DrawTypeModel> drawList = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> wordModels = new List<DrawWordModel>();
                  
                    // The order of values must match ResultList, ROC first and ROCMA second,
                    // because index j pairs each value with its name and color.
                    decimal[] values = new decimal[] { roc, rocma };

                    for (int j = 0; j < values.Length; j++)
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
