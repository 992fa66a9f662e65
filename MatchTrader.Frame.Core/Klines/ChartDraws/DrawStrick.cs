/*
 * Draws each keyed value of one bar as a vertical line from its screen Y to the chart's zero line
 * at x, and gathers the widened lines into one Region for hit testing. When the chart is selected,
 * small square markers are also drawn on some bars. Bar spacing comes from the parent's KWidth,
 * KSpace and Left, which set where those markers fall.
 */
using MatchServer.Model;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MatchTrader.Frame.Core.Klines.ChartDraws
{
    /// <summary>
    /// 绘制柱线
    /// </summary>  
    public class DrawStrick : DrawBase
    {
        /// <summary>
        /// Draws a histogram bar from the value to the chart zero line and adds it to the hit
        /// region.
        /// </summary>
        public override void Draw(Graphics g, Color color, float x, float lastX, List<string> keyCollection, Dictionary<string, DrawValueModel> value, Dictionary<string, DrawValueModel> lastValue, out List<Region> region)
        {
            region = new List<Region>();
            var width = Chart.Parent.KWidth;
            var space = Chart.Parent.KSpace;
            var left = Chart.Parent.Left;
            // Example: with width 6 and space 4 a step is 10 pixels, so columnCount is 6, px is 60
            // and firstMarkX is 3 + 60 + left; markers then fall on every sixth bar from there.
            var columnCount = (60 / (width + space));
            var px = columnCount * (width + space);
            var firstMarkX = width / 2 + px + left;
            using (Pen pen = new Pen(color, 8f))
            {
                using (GraphicsPath path = new GraphicsPath())
                {
                    foreach (var key in keyCollection)
                    {
                        PointF p1 = new PointF(x, (float)value[key].Y);
                        PointF p2 = new PointF(x, Chart.ZeroY);
                        // A zero-height bar is skipped, so it takes no hit area and gets no
                        // selection marker.
                        if (p1.Y != p2.Y)
                        {
                            using (Pen linePen = new Pen(color))
                            {
                                g.DrawLine(linePen, p1, p2);
                            }
                            path.AddLine(p1, p2);
                            // Widening with the 8px pen makes the selectable area much thicker
                            // than the thin drawn bar, so a click near the bar still hits it.
                            path.Widen(pen);
                            if (Chart.Selected && (x - firstMarkX) % px == 0)
                            {
                                using (SolidBrush brush = new SolidBrush(color))
                                {
                                    g.FillRectangle(brush, x - 2, (float)value[key].Y - 2, 4, 4);
                                }
                            }
                        }
                    }
                    // One Region is returned for all keys of this bar; when every key has zero
                    // height it wraps an empty path.
                    region.Add(new Region(path));
                }
            }
        }
    }
}
