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
            // The volume bars draw in the main section, with a horizontal line at zero as their
            // baseline.
            IsMainSection = true;
            DisplayName = "成交量";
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
            // A start beyond the stored rows falls back to a full rebuild from bar 0.
            if (start > ComputeList.Count) { start = 0; }

           

            lock (drawLock)
            {
                #region 删除脏数据
                // This chart never appends text rows, so the text-row list is cut only within its
                // own count.
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                int wordNum = System.Math.Min(start, DrawWordCollection.Count);
                DrawWordCollection.RemoveRange(wordNum, DrawWordCollection.Count - wordNum);
                #endregion




                #region 填入新数据

                List<KLineModel> model = Parent.KLineCollection;
                for (int i = start; i < model.Count; i++)
                {

                    KLineModel k = model[i];
                 
                    Dictionary<string, decimal> ComputeList2 = new Dictionary<string, decimal>();
                    // The volume is stored under "vol", which is the key the DrawmVol entry reads.
                    // A "zero" baseline value is stored alongside it.
                    ComputeList2.Add("vol", (decimal)k.Volume);
                    ComputeList2.Add("zero", 0);
                    ComputeList.Add(ComputeList2);

                    DrawTypeModel dt = new DrawTypeModel();
                    dt.Name = "DrawmVol";
                    dt.DrawColor = Color.White;
                    dt.KeyCollection = new List<string>();
                    dt.KeyCollection.Add("vol");
                    List<DrawTypeModel> drawList = new List<DrawTypeModel>();
                    drawList.Add(dt);
                    DrawTypeCollection.Add(drawList);
                }


                #endregion


            }
        }
    }
}
