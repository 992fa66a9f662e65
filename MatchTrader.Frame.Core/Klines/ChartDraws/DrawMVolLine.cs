/*
 * Draws one minute-chart volume bar as a vertical line from the bar's vol pixel to the zero
 * baseline pixel, in a fixed colour that ignores the color argument; both keys must be in value,
 * and the returned region list stays empty.
 */
using MatchServer.Model;
using System.Collections.Generic;
using System.Drawing;

namespace MatchTrader.Frame.Core.Klines.ChartDraws
{
    /// <summary>
    /// 分时成交量
    /// </summary>
    public class DrawMVolLine:DrawBase
    {
        public override void Draw(Graphics g, Color color, float x, float lastX, List<string> keyCollection, Dictionary<string, DrawValueModel> value, Dictionary<string, DrawValueModel> lastValue, out List<Region> region)
        {
            region = new List<Region>();
            GlobalSingleton global = GlobalSingleton.CreateInstance();
            var y = value["vol"].Y;
            var zero = value["zero"].Y;
            g.DrawLine(new Pen(Color.FromArgb(192,192,0)), new PointF(x, (int)y), new PointF(x, (int)zero));
        }
    }
}
