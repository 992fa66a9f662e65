/*
 * Builds a volume series for the main chart area. Compute first trims the output lists back to
 * start under drawLock. Then, for each bar from start on, it stores the bar's volume under "vol"
 * and a constant "zero" as one ComputeList row. It also adds one "DrawmVol" instruction keyed to
 * "vol" to DrawTypeCollection, so both lists stay at one entry per bar.
 */
using MatchServer.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// 成交量指标
    /// </summary>
    public class MVolChart : ChartBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MVolChart()
        {
            IsMainSection = true;
            DisplayName = "成交量";
            // A horizontal line at level 0 is registered, the same value every row stores under
            // "zero".
            HLineCollection.Add(0);
            Name = "MVol";
        }

        /// <summary>
        /// 计算函数
        /// </summary>
        /// <param name="start">
        /// 计算起始点
        /// </param>
        public override void Compute(int start)
        {
            // Truncating from a start beyond the stored rows would give RemoveRange a negative
            // count and throw, so the whole series is rebuilt from bar 0 instead.
            if (start > ComputeList.Count) { start = 0; }

           

            lock (drawLock)
            {
                #region 删除脏数据
                // This chart never appends text rows, so the text-row list is cut only within its
                // own count.
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                // The draw list is cut at the same start, which assumes it holds at least as many
                // entries as ComputeList.
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                int wordStart = System.Math.Min(start, DrawWordCollection.Count);
                DrawWordCollection.RemoveRange(wordStart, DrawWordCollection.Count - wordStart);
                #endregion




                #region 填入新数据

                List<KLineModel> klines = Parent.KLineCollection;
                for (int i = start; i < klines.Count; i++)
                {

                    KLineModel k = klines[i];
                 
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    // Volume is cast to decimal so it can sit in the same decimal-valued row as
                    // the "zero" entry.
                    computeItem.Add("vol", (decimal)k.Volume);
                    computeItem.Add("zero", 0);
                    ComputeList.Add(computeItem);

                    DrawTypeModel drawModel = new DrawTypeModel();
                    drawModel.Name = "DrawmVol";
                    drawModel.DrawColor = Color.White;
                    drawModel.KeyCollection = new List<string>();
                    drawModel.KeyCollection.Add("vol");
                    List<DrawTypeModel> drawList = new List<DrawTypeModel>();
                    drawList.Add(drawModel);
                    DrawTypeCollection.Add(drawList);
                }


                #endregion


            }
        }
    }
}
