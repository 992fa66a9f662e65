/*
 * Measures how fast candle ranges widen or narrow, as the percent change of an exponential average
 * of high minus low over a lookback of candles. Compute(start) locks drawLock, trims the outputs
 * and the HL buffer back to start, and appends the range of each new candle. For each candle it
 * then compares the EMA at i with the EMA at i minus the lookback. Both periods come from
 * ParameterList, so InitParameter must run first.
 */
using System.Collections.Generic;
using MatchServer.Model;
using System.Drawing;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// CHV动量指标
    /// </summary>
    public class CHVChart : ChartBase
    {
        #region 成员变量
        /// <summary>
        /// High-minus-low range of each candle, indexed by candle. The EMA calls below read it from
        /// index 0 each time.
        /// </summary>
        List<decimal> HL = new List<decimal>();
        #endregion 成员变量
        #region 重写父类
        /// <summary>
        /// 构造函数
        /// </summary>
        public CHVChart()
        {
            DecimalPlace = 2;
            DisplayName = "CHV";
            Name = "CHV";
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        public override void InitParameter()
        {
            // Index 0 is the smoothing period, bounded 2 to 200. Index 1 is the lookback for the
            // rate of change, bounded 2 to 20.
            ParameterList = new List<Parameter> { 
                new Parameter { Default = 10,Max = 200,Min = 2,Name = "平滑周期",Value = 10m } ,
                new Parameter{Value=10m,Min=2,Name="ROC周期",Max=20,Default=10}
            };
            //输出结果
            ResultList = new List<OutResult> 
            { 
               new OutResult{DisplayName="CHV",Name="CHV",Color=Color.White}
            };
        }

        /// <summary>
        /// 获取所有计算数据
        /// </summary>
        public override void Compute(int start)
        {
            lock (drawLock)
            {
                if (start > ComputeList.Count)
                {
                    // If start lies past the computed outputs, the lists would lose alignment, so
                    // everything is recomputed from candle 0.
                    start = 0;
                }
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);

                // HL is trimmed to start so that the append loop below keeps HL[i] paired with
                // candle i.
                HL.RemoveRange(start, HL.Count - start);

                //当前数据
                List<KLineModel> klines = Parent.KLineCollection;
                //参数
                int period1 = (int)ParameterList[0].Value;
                int pv_period = (int)ParameterList[1].Value;
                // The ranges for all new candles are appended before the second loop reads them by
                // index.
                for (int i = start; i < klines.Count; i++)
                {
                    var k = klines[i];
                    HL.Add(k.High - k.Low);
                }
                for (int i = start; i < klines.Count; i++)
                {
                    var kItem = klines[i];
                    int lookbackIndex = i - pv_period;
                    // The lookback is clamped at 0, so for the first pv_period candles the
                    // comparison is against the EMA at candle 0.
                    if (lookbackIndex < 0)
                    {
                        lookbackIndex = 0;
                    }

                    // Both EMAs restart from HL[0], so each is rebuilt up to its index for every
                    // candle.
                    decimal ema = ChartUitilty.EMA(HL, period1, i);
                    decimal lookbackEma = ChartUitilty.EMA(HL, period1, lookbackIndex);
                    // Percent change of the smoothed range over the lookback; e.g. 12 against 10
                    // gives 20. At i=0 the two EMAs are equal, so this gives 0; a zero range at the
                    // comparison point (bars with high equal to low) gives 0 too.
                    decimal chv = lookbackEma == 0 ? 0 : ((ema - lookbackEma) / lookbackEma) * 100m;
                    List<DrawTypeModel> drawList = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> drawWordCollection = new List<DrawWordModel>();
                    //设置画折线类型
                    DrawTypeModel brokenLine = new DrawTypeModel
                    {
                        DrawColor = ResultList[0].Color,
                        Name = "BrokenLine",
                        KeyCollection = new List<string> { ResultList[0].Name }
                    };

                    drawList.Add(brokenLine);

                    computeItem[ResultList[0].Name] = chv;
                    drawWordCollection.Add(new DrawWordModel { DrawColor = ResultList[0].Color, Name = ResultList[0].Name, Value = chv });
                    DrawTypeCollection.Add(drawList);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(drawWordCollection);
                }
            }
        }
        #endregion 重写父类
    }
}
