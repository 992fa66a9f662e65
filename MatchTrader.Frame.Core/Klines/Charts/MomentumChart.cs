/*
 * Computes a momentum line as each bar's close expressed as a percentage of the close N bars
 * earlier, with N taken from the single period parameter. Under drawLock, Compute trims the rows
 * from start and then appends, for each later bar, one value row, one "BrokenLine" instruction and
 * one text label. All three are keyed by the first ResultList name.
 */
using MatchServer.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// 动量指标
    /// </summary>
    public class MomentumChart : ChartBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MomentumChart()
        {
            DecimalPlace = 2;
            Name = "Momentum";
            DisplayName = "Momentum";

        }


        /// <summary>
        /// 初始化指标的参数
        /// </summary>
        public override void InitParameter()
        {

            #region 基础参数
            // Only Value is read in Compute, cast to int; Min and Max bound it for editing.
            ParameterList = new List<Parameter>()
            { 
                //周期 
                new Parameter(){Default=14,Max=200,Min=2,Name="周期",Value=14}

            };
            #endregion

            #region 绘图参数
            ResultList = new List<OutResult>()
            {
                //Momentum线
                new OutResult(){Color=Color.White,Name="Momentum",DisplayName="Momentum"}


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
            // An out-of-range start would make the RemoveRange counts negative, so the series
            // restarts at bar 0.
            if (start > ComputeList.Count) { start = 0; }


            lock (drawLock)
            {

                #region 删除脏数据
                // Rows from start onward are dropped so each list again holds one row per bar, for
                // bars 0 to start-1, before the loop appends the rest.
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);
                #endregion




                #region 填入新数据

                List<KLineModel> klines = Parent.KLineCollection;
                // The period is read on each call, so after it changes, only the rows from start
                // onward reflect the new value; rows before start keep the old one.
                int N = (int)ParameterList[0].Value;
                for (int i = start; i < klines.Count; i++)
                {

                    KLineModel k = klines[i];
                    // The reference bar lies N bars back; early bars clamp to bar 0.
                    int referenceIndex = i - N;
                    if (referenceIndex < 0)
                    {
                        referenceIndex = 0;
                    }

                    // For example, a close of 105 against a reference close of 100 gives 105; bar
                    // 0 compares with itself and gives 100.
                    decimal momentum = ((k.Close)) * 100 * 1 / klines[referenceIndex].Close;
                    List<DrawTypeModel> drawList = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> wordModels = new List<DrawWordModel>();
                    DrawTypeModel drawModel = new DrawTypeModel();
                    // The draw instruction, the value row and the label below all use
                    // ResultList[0], which InitParameter fills, so the renderer can find the value
                    // under the same key.
                    drawModel.DrawColor = ResultList[0].Color;
                    drawModel.Name = "BrokenLine";
                    drawModel.KeyCollection = new List<string>();
                    drawModel.KeyCollection.Add(ResultList[0].Name);
                    drawList.Add(drawModel);
                    computeItem[ResultList[0].Name] = momentum;
                    wordModels.Add(new DrawWordModel() { DrawColor = ResultList[0].Color, Name = ResultList[0].Name, Value = momentum });



                    DrawTypeCollection.Add(drawList);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(wordModels);
                }
                #endregion


            }
        }
    }
}
