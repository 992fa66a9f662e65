/*
 * Base for draw types: each one draws a single chart point together with its predecessor and
 * returns click regions, using Chart to reach the owning chart and its Parent layout.
 */
using System.Collections.Generic;
using System.Drawing;
using MatchTrader.Frame.Core.Klines;

namespace MatchTrader.Frame.Core.Klines.ChartDraws
{
    /// <summary>
    /// 线类型基类
    /// </summary>
    public class DrawBase
    {
        /// <summary>
        /// 所属图
        /// </summary>
        public ChartBase Chart { get; set; }

        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="x"></param>
        /// <param name="lastX"></param>
        public virtual void Draw(Graphics g, Color color,
            float x,
            float lastX,
            List<string> keyCollection,
            Dictionary<string, DrawValueModel> value,
            Dictionary<string, DrawValueModel> lastValue,
            out List<Region> region)
        {
            // Draws nothing and returns an empty region list, so the out parameter is always
            // assigned.
            region = new List<Region>();
        }
    }
}
