/*
 * Builds the main-area candlestick chart by copying each bar's high, open, low and close into
 * three lists that run in step, one row per bar in Parent.KLineCollection: the value dictionary in
 * ComputeList, the draw instruction in DrawTypeCollection and the labelled values in
 * DrawWordCollection. Compute drops every row from start onward and rebuilds it from the bars, so
 * row i of each list always describes bar i. The whole rebuild runs under drawLock.
 */
using System.Collections.Generic;
using System.Drawing;
using MatchServer.Model;
using System;
namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// K线
    /// </summary>
    public class KChart : ChartBase
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public KChart()
        {
            DecimalPlace = 2;
            //属于主区域
            IsMainSection = true;
            //显示名称
            DisplayName = "K线";
            //英文名称
            Name = "KChart";
        }
        /// <summary>
        /// 重新计算图
        /// </summary>
        /// <param name="start">开始位置</param>
        public override void Compute(int start)
        {
            // Holding drawLock keeps the truncate-and-refill of the three lists from interleaving
            // with any other code that locks the same object.
            lock (drawLock)
            {
                // A start below zero or past the stored rows falls back to 0, so the whole chart
                // is recomputed.
                if (start < 0 || start > ComputeList.Count)
                {
                    start = 0;
                }
                // Trimming all three lists at the same index keeps them aligned. For example, with
                // 100 rows and start 95, five rows are removed and the loop below refills indexes
                // 95 onward.
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);
                //取得K线对象
                List<KLineModel> kLineCollection = Parent.KLineCollection;
                // Each pass appends exactly one row to each list, so after the loop every list
                // holds as many rows as there are bars.
                for (int i = start; i < kLineCollection.Count; i++)
                {
                    //获取当前K的值
                    KLineModel klineModel = kLineCollection[i];
                    //创建计算结果集
                    Dictionary<string, decimal> resultsLineModel = new Dictionary<string, decimal>();
                    //添加结果
                    resultsLineModel.Add("high", klineModel.High);
                    // These dictionary keys must match the strings put in KeyCollection below,
                    // because the draw instruction for this index refers to its values by these
                    // names.
                    resultsLineModel.Add("open", klineModel.Open);
                    resultsLineModel.Add("low", klineModel.Low);
                    resultsLineModel.Add("close", klineModel.Close);
                    ComputeList.Add(resultsLineModel);
                    //创建K线显示结构
                    DrawTypeModel drawModel = new DrawTypeModel();
                    // The name DrawKLine selects the candle drawing type, and KeyCollection lists
                    // which entries of the same-index ComputeList row it reads.
                    drawModel.Name = "DrawKLine";
                    drawModel.DrawColor = Color.White;
                    drawModel.KeyCollection = new List<string>();
                    drawModel.KeyCollection.Add("high");
                    drawModel.KeyCollection.Add("open");
                    drawModel.KeyCollection.Add("low");
                    drawModel.KeyCollection.Add("close");
                    List<DrawTypeModel> drawTypeModelList = new List<DrawTypeModel>();
                    drawTypeModelList.Add(drawModel);
                    DrawTypeCollection.Add(drawTypeModelList);
                    // These four labels carry the raw bar values in white, in the order high,
                    // open, low, close.
                    List<DrawWordModel> drawWordModels = new List<DrawWordModel>();
                    //创建字符串显示结果
                    drawWordModels.Add(new DrawWordModel()
                    {
                        DrawColor = Color.White,
                        Name = "高",
                        Value = klineModel.High
                    });
                    drawWordModels.Add(new DrawWordModel()
                    {
                        DrawColor = Color.White,
                        Name = "开",
                        Value = klineModel.Open
                    });
                    drawWordModels.Add(new DrawWordModel()
                    {
                        DrawColor = Color.White,
                        Name = "低",
                        Value = klineModel.Low
                    });
                    drawWordModels.Add(new DrawWordModel()
                    {
                        DrawColor = Color.White,
                        Name = "收",
                        Value = klineModel.Close
                    });
                    // Adding this last keeps DrawWordCollection the same length as the other two
                    // lists.
                    DrawWordCollection.Add(drawWordModels);
                }
            }
        }
    }
}
