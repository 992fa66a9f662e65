/*
 * Charts bear power: each candle's low minus an exponential average of closes, drawn as one column
 * per candle. Compute(start) locks drawLock and discards outputs and emaBuffer entries from start.
 * For each later candle it then appends the EMA from ChartUitilty.EMA and the resulting
 * difference. The output lists and emaBuffer grow together, with one entry per candle.
 */
using System.Collections.Generic;
using System.Drawing;
using MatchServer.Model;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// 熊市力量
    /// </summary>
    public class BarsChart : ChartBase
    {
        #region 成员变量
        /// <summary>
        /// 缓冲区
        /// </summary>
        List<decimal> emaBuffer = new List<decimal>();
        #endregion 成员变量
        #region 重写父类
        /// <summary>
        /// 构造函数
        /// </summary>
        public BarsChart()
        {
            DecimalPlace = 2;
            DisplayName = "熊市力量";
            Name = "Bars"; 
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        public override void InitParameter()
        {
            // A single EMA period, default 13 and bounded 2 to 200. Compute casts it to int, which
            // drops any fraction.
            ParameterList = new List<Parameter> { new Parameter { Default = 13, Max = 200, Name = "周期", Min = 2, Value = 13m } };
            //输出结果
            ResultList = new List<OutResult> 
            { 
               new OutResult{Color=Color.White,Name="Bars",DisplayName="Bars"}
            };

        }

        /// <summary>
        /// 获取所有计算数据
        /// </summary>
        public override void Compute(int start)
        {
            lock (drawLock)
            {
                // If start lies beyond the computed outputs, the lists could not stay contiguous,
                // so everything is rebuilt from candle 0.
                if (start > ComputeList.Count)
                {
                    start = 0;
                }
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);

                // The EMA buffer is trimmed to start so that emaBuffer[i] refers to candle i.
                emaBuffer.RemoveRange(start, emaBuffer.Count - start);
                //当前数据
                List<KLineModel> historyKCollection = Parent.KLineCollection;
                //参数
                int period = (int)ParameterList[0].Value;
                //计算当前的EMA值
                for (int i = start; i < historyKCollection.Count; i++)
                {
                    // The EMA at i is replayed from the first candle on every call, so each candle
                    // costs time proportional to its index.
                    decimal ema = ChartUitilty.EMA(historyKCollection, period, i);
                    emaBuffer.Add(ema);
                    var kItem = historyKCollection[i];
                    // Bear power is low minus EMA. A low of 98 against an EMA of 100 gives -2,
                    // drawn as a column.
                    decimal power = kItem.Low - emaBuffer[i];
                    List<DrawTypeModel> drawList = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> drawWordCollection = new List<DrawWordModel>();
                    //设置画柱子类型
                    DrawTypeModel drawStrick = new DrawTypeModel
                    {
                        DrawColor = ResultList[0].Color,
                        Name = "DrawStrick",
                        KeyCollection = new List<string> { ResultList[0].Name }
                    };

                    drawList.Add(drawStrick);
                    computeItem[ResultList[0].Name] = power;
                    drawWordCollection.Add(new DrawWordModel { DrawColor = ResultList[0].Color, Name = ResultList[0].Name, Value = power });
                    DrawTypeCollection.Add(drawList);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(drawWordCollection);
                }
            }
        }
        #endregion 重写父类
    }
}
