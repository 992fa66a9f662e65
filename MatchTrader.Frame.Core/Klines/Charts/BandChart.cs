/*
 * Builds three lines per candle: a simple moving average of closes, and bands above and below it
 * at a multiple of the spread of closes about that average. Compute(start) locks drawLock and cuts
 * the outputs and MovingBuffer back to start. For each later candle it appends the middle value,
 * computes the spread over the trailing window, and stores upper, middle and lower under the
 * ResultList names. InitParameter must have run first, since Compute reads ParameterList entries 0
 * and 2 and the three outputs by position.
 */
using System.Collections.Generic;
using System.Drawing;
using MatchServer.Model;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// 布林线指标
    /// </summary>
    public class BandChart : ChartBase
    {
        #region 成员变量
        /// <summary>
        /// Middle-line value for each candle, read back when building the spread and the three
        /// outputs.
        /// </summary>
        List<decimal> MovingBuffer = new List<decimal>();
        #endregion 
        #region 重写父类
        /// <summary>
        /// 构造函数
        /// </summary>
        public BandChart()
        {
            DecimalPlace = 2;
            DisplayName = "Band";
            IsMainSection = true;
            Name = "Bands";
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        public override void InitParameter()
        {

            // Period is bounded 10 to 25 and BandsDeviations 0 to 10. Compute reads Period at
            // index 0 and the multiplier at index 2, so the list order must stay.
            ParameterList = new List<Parameter> { 
                new Parameter{Name="Period",Value=20m,Min=10,Max=25,Default=20},
                new Parameter{Default = 0m,Max = 5m,Min = 0m,Value = 0m,Name = "BandsShift"}  ,
                new Parameter{Name="BandsDeviations",Value=2m,Min=0m,Max=10m,Default=2m}};
            //输出结果
            ResultList = new List<OutResult> 
            { 
                new OutResult{Color=Color.White,Name="up",DisplayName="U"},
                new OutResult{DisplayName="M",Name="middle",Color=Color.Yellow},
                new OutResult{Color=Color.FromArgb(185,54,186),Name="down",DisplayName="D"},
            };

        }

        /// <summary>
        /// 获取所有计算数据
        /// </summary>
        public override void Compute(int start)
        {
            lock (drawLock)
            {
                // A start past the stored outputs would break the per-candle alignment, so the
                // whole series is redone from candle 0.
                if (start > ComputeList.Count)
                {
                    start = 0;
                }
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);

                // Trimmed with the outputs so that MovingBuffer[j] keeps matching candle j when
                // resuming from start.
                MovingBuffer.RemoveRange(start, MovingBuffer.Count - start);
                //当前数据
                List<KLineModel> kCollection = Parent.KLineCollection;
                //N周期
                int period = (int)ParameterList[0].Value;
                //布林线偏差
                decimal bands_dev = ParameterList[2].Value;
                //计算当前的SMA值
                for (int i = start; i < kCollection.Count; i++)
                {
                    //当前周期的平均值，即中心线
                    decimal sma = ChartUitilty.SMA(kCollection, period, i);
                    MovingBuffer.Add(sma);

                    var kItem = kCollection[i];
                    decimal sd = 0.0m;
                    // A single candle has no spread, so the bands collapse onto the middle line.
                    if (i == 0)
                    {
                        sd = 0.0m;
                    }
                    else
                    {
                        decimal std_dev = 0.0m;
                        int windowStart = i - period + 1;
                        // The window covers up to period closes ending at i and is cut at candle 0
                        // for early candles.
                        windowStart = windowStart < 0 ? 0 : windowStart;
                        for (int j = windowStart; j <= i; j++)
                        {
                            // Each close is compared with the current middle line.
                            decimal std = kCollection[j].Close - MovingBuffer[i];
                            std_dev += std * std;
                        }
                        // The squared sum is divided by period even while the early window is
                        // shorter. Math.Sqrt needs a double, so the value is converted there and
                        // back. With period 2, squared sum 8 and multiplier 2, the spread is 2 *
                        // sqrt(4) = 4.
                        sd = bands_dev * (decimal)System.Math.Sqrt((double)std_dev / period);
                    }

                    List<DrawTypeModel> drawList = new List<DrawTypeModel>();
                    Dictionary<string, decimal> computeItem = new Dictionary<string, decimal>();
                    List<DrawWordModel> drawWordCollection = new List<DrawWordModel>();
                    // The order upper, middle, lower matches ResultList, so values[j] pairs with
                    // output j.
                    decimal[] values = { MovingBuffer[i] + sd, MovingBuffer[i], MovingBuffer[i] - sd };
                    for (int j = 0; j < ResultList.Count; j++)
                    {
                        //设置画折线类型
                        DrawTypeModel brokenLine = new DrawTypeModel
                        {
                            DrawColor = ResultList[j].Color,
                            Name = "BrokenLine",
                            KeyCollection = new List<string> { ResultList[j].Name }
                        };

                        drawList.Add(brokenLine);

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
