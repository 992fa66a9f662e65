/*
 * Turns each bar's volume into a column series for a lower panel. Compute rebuilds the per-bar
 * value, draw and legend lists from start onward under drawLock. It tags every bar with a DrawVol
 * draw model, which DrawFactory dispatches to DrawVolLine.
 */
using System.Collections.Generic;
using System.Drawing;
using MatchServer.Model;

namespace MatchTrader.Frame.Core.Klines.Charts
{
    /// <summary>
    /// K线成交量：阳线（收 >= 开）Type为1，阴线为0，由DrawVolLine按涨跌色画柱
    /// </summary>
    public class VolChart : ChartBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public VolChart()
        {
            DecimalPlace = 0;
            IsMainSection = false;
            DisplayName = "成交量";
            Name = "Vol";
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        public override void InitParameter()
        {
            // Empty parameter list: the series depends only on the bars themselves.
            ParameterList = new List<Parameter>();
            ResultList = new List<OutResult>
            {
                new OutResult { DisplayName = "VOL", Name = "vol", Color = Color.White }
            };
        }

        /// <summary>
        /// 计算，从start开始重算
        /// </summary>
        public override void Compute(int start)
        {
            lock (drawLock)
            {
                // An out-of-range start rebuilds everything; a start equal to the current count
                // only appends the new bars.
                if (start < 0 || start > ComputeList.Count)
                {
                    start = 0;
                }
                ComputeList.RemoveRange(start, ComputeList.Count - start);
                DrawTypeCollection.RemoveRange(start, DrawTypeCollection.Count - start);
                DrawWordCollection.RemoveRange(start, DrawWordCollection.Count - start);

                List<KLineModel> klines = Parent.KLineCollection;
                OutResult result = ResultList[0];
                for (int i = start; i < klines.Count; i++)
                {
                    // Type is 1 when Close >= Open, so a bar with open 10 and close 10 counts as
                    // rising; zero is the constant 0 on every bar.
                    KLineModel k = klines[i];
                    // 键名须与DrawVolLine读取的一致：vol、zero、Type
                    ComputeList.Add(new Dictionary<string, decimal>
                    {
                        { "vol", k.Volume },
                        { "zero", 0 },
                        { "Type", k.Close >= k.Open ? 1 : 0 }
                    });
                    // DrawVol must match the case in DrawFactory.ProduceDraw, or the bar is not
                    // drawn and no click region is returned.
                    DrawTypeCollection.Add(new List<DrawTypeModel>
                    {
                        new DrawTypeModel { Name = "DrawVol", DrawColor = result.Color, KeyCollection = new List<string> { "vol" } }
                    });
                    // The legend shows the raw volume, formatted with the 0 decimal places set in
                    // the constructor.
                    DrawWordCollection.Add(new List<DrawWordModel>
                    {
                        new DrawWordModel { Name = result.DisplayName, DrawColor = result.Color, Value = k.Volume }
                    });
                }
            }
        }
    }
}
