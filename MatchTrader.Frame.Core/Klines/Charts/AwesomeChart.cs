/*
 * Computes the gap between 5- and 34-candle simple averages of median price and splits it into two
 * column series by direction. Compute(start) runs under drawLock and trims the outputs and both
 * buffers back to start. For each candle it then appends the median price, the difference of
 * ChartUitilty.SMA at that index, and a Down/UP pair in which only the series matching the change
 * from the previous candle carries the value. Each output list and buffer keeps one entry per
 * candle. The windows are fixed in code, and InitParameter only defines the two outputs that
 * Compute reads.
 */
using System.Collections.Generic;
using System.Drawing;
using MatchServer.Model;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// 动量指标
    /// </summary>
    public class AwesomeChart : ChartBase
    {
        #region 成员变量
        /// <summary>
        /// Median price (high+low)/2 of each candle, indexed by candle and read by the windowed SMA
        /// calls.
        /// </summary>
        List<decimal> priceBuffer = new List<decimal>();
        /// <summary>
        /// Holds the 5-minus-34 difference for each candle so the next candle can compare against
        /// the one before it.
        /// </summary>
        List<decimal> extBuffer = new List<decimal>();
        #endregion 成员变量
        #region 重写父类
        /// <summary>
        /// 构造函数
        /// </summary>
        public AwesomeChart()
        {
            DecimalPlace = 2;
            DisplayName = "Awesome";
            Name = "Awesome"; 
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        public override void InitParameter()
        {
            //输出结果
            ResultList = new List<OutResult> 
            { 
               new OutResult{Color=Color.Green,DisplayName="下降",Name="Down"} ,
               new OutResult{Name="UP",DisplayName="上升",Color=Color.Red}
            };
        }

        /// <summary>
        /// 获取所有计算数据
        /// </summary>
        public override void Compute(int start)
        {
            lock (drawLock)
            {
                // A start past the stored outputs would leave a gap, so everything is recomputed
                // from candle 0.
                if (start > ComputeList.Count)
                {
                    start = 0;
                }
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);

                priceBuffer.RemoveRange(start, priceBuffer.Count - start);
                // Both buffers are cut back to start so that index i in each still matches candle i.
                extBuffer.RemoveRange(start, extBuffer.Count - start);
                //当前数据
                List<KLineModel> historyKCollection = Parent.KLineCollection;


                for (int i = start; i < historyKCollection.Count; i++)
                {
                    var k = historyKCollection[i];
                    priceBuffer.Add((k.High + k.Low) / 2);
                    // Both averages use a window ending at i that is shortened near the start. For
                    // i from 0 to 4 both windows hold the same prices with the same divisor, so
                    // the difference is 0 until i reaches 5.
                    decimal extValue = ChartUitilty.SMA(priceBuffer, 5, i) - ChartUitilty.SMA(priceBuffer, 34, i);
                    extBuffer.Add(extValue);
                    decimal upValue = 0;
                    decimal downValue = 0;
                    // The first candle has no predecessor, so both bars stay 0.
                    if (i > 0)
                    {
                        decimal currentValue = extValue;
                        decimal previousValue = extBuffer[i - 1];
                        // A rising value goes to UP and anything else, a tie included, to Down.
                        // Previous 0.4 and current 0.5 give UP 0.5 and Down 0. The value keeps its
                        // sign, and at most one of the two is non-zero per candle.
                        if (currentValue > previousValue)
                        {
                            upValue = currentValue;
                            downValue = 0;
                        }
                        else
                        {
                            downValue = currentValue;
                            upValue = 0;
                        }
                    }
                    // The order must match ResultList, Down then UP, since values[j] pairs by
                    // position.
                    decimal[] values = { downValue, upValue };
                    List<DrawTypeModel> drawList = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> drawWordCollection = new List<DrawWordModel>();
                    // One column draw type and one word entry per output, each stored under that
                    // output's name.
                    for (int j = 0; j < ResultList.Count; j++)
                    {
                        //设置画柱子类型
                        DrawTypeModel drawStrick = new DrawTypeModel
                        {
                            DrawColor = ResultList[j].Color,
                            Name = "DrawStrick",
                            KeyCollection = new List<string> { ResultList[j].Name }
                        };

                        drawList.Add(drawStrick);

                        computeItem[ResultList[j].Name] = values[j];

                        drawWordCollection.Add(new DrawWordModel { DrawColor = ResultList[j].Color, Name = ResultList[j].Name, Value = values[j] });
                    }
                    DrawTypeCollection.Add(drawList);
                    ComputeList.Add(computeItem);
                    DrawWordCollection.Add(drawWordCollection);
                }
            }
        }
        #endregion 重写父类

    }
}
