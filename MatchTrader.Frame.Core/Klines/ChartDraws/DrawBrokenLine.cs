/*
 * Draws, for each key, a thin segment from that key's point at the previous bar (lastX) to its
 * point at the current bar (x). The segments are also gathered into one widened GraphicsPath,
 * returned as a single Region for hit-testing. When the chart is selected, a small square marks
 * the current point at regular horizontal steps.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace MatchTrader.Frame.Core.Klines.ChartDraws
{
    /// <summary>
    /// 绘折线
    /// </summary>
    public class DrawBrokenLine:DrawBase
    {
        public override void Draw(Graphics g, Color color, float x, float lastX, List<string> keyCollection, Dictionary<string, DrawValueModel> value, Dictionary<string, DrawValueModel> lastValue, out List<Region> region)
        {
            region = new List<Region>();
            var width = Chart.Parent.KWidth;
            var space = Chart.Parent.KSpace;
            var left = Chart.Parent.Left;
            // Marks fall about every 60 pixels: with KWidth 8 and KSpace 2, columnCount is 6, px
            // is 60 and the first mark sits at left + 4 + 60.
            var columnCount = (60 / (width + space));
            var px = columnCount * (width + space);
            var firstMarkX = width / 2 + px+ left;
            //分时图
            if (Chart.Parent.IsMinitue)
            {
                // The minute chart spaces its columns by AllKWidth instead of KWidth plus KSpace.
                columnCount = (int)(60 / Chart.Parent.AllKWidth);
                px = (int)(columnCount * Chart.Parent.AllKWidth);
                firstMarkX =(int)(Chart.Parent.AllKWidth / 2 + px + left);
            }

            // This 8-pixel pen is used only to widen the hit path; the visible line uses the
            // 1.3-pixel pen below.
            using (Pen pen = new Pen(color, 8f))
            {
                using (GraphicsPath path = new GraphicsPath())
                {
                    foreach (var key in keyCollection)
                    {
                        // A key missing from lastValue, as at the first bar, draws nothing; a key
                        // present there must also be in value.
                        if (lastValue.ContainsKey(key))
                        {
                            PointF p1 = new PointF(lastX, (float)lastValue[key].Y);
                            PointF p2 = new PointF(x, (float)value[key].Y);
                       
                            using (Pen linePen = new Pen(color, 1.3f))
                            {
                                g.DrawLine(linePen, p1, p2);
                            }
                            // Segments no longer than one pixel in both X and Y are left out of the
                            // hit path; flat and vertical segments can be selected.
                            if (System.Math.Abs(p1.X - p2.X) > 1 || System.Math.Abs(p1.Y - p2.Y) > 1)
                            {
                                path.AddLine(p1, p2);
                                path.Widen(pen);
                            }

                          
                            // A mark is drawn only when x lies a whole number of px steps from
                            // firstMarkX.
                            if (Chart.Selected && (x - firstMarkX) % px == 0)
                            {
                                using (SolidBrush brush = new SolidBrush(color))
                                {
                                    g.FillRectangle(brush,x-2,(float)value[key].Y-2,4,4);
                                }
                            }
                        }
                    }
                    // All keys share one path, so the caller gets a single region covering every
                    // segment.
                    region.Add(new Region(path));
                }
            }
        }
    }
}
