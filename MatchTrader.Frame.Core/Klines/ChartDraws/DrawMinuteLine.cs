/*
 * Draws the minute-chart price line one segment at a time, from the previous bar's close point to
 * the current one, in the minute-line colour from the global settings instead of the color
 * argument.
 */
using MatchServer.Model;
using System.Collections.Generic;
using System.Drawing;

namespace MatchTrader.Frame.Core.Klines.ChartDraws
{
    /// <summary>
    /// 分时线
    /// </summary>
    public class DrawMinuteLine : DrawBase
    {
        public override void Draw(Graphics g, Color color, float x, float lastX, List<string> keyCollection, Dictionary<string, DrawValueModel> value, Dictionary<string, DrawValueModel> lastValue, out List<Region> region)
        {
            region = new List<Region>();
            GlobalSingleton global = GlobalSingleton.CreateInstance();
            var y = value["close"].Y;
            // The first bar has no previous close and draws nothing.
            if (lastValue.ContainsKey("close"))
            {
                var lastY = lastValue["close"].Y;
                g.DrawLine(new Pen(global.SysSettingColor.MinutLineColor,1.4f), new PointF(lastX, (float)lastY), new PointF(x, (float)y));
            }
        }
    }
}
