/*
 * Draws a small circle for each key at the current point's Y and builds one clickable region from
 * the circles' widened outlines. Unlike Draw4BrokenLine, it ignores lastX and lastValue, so the
 * first point needs no predecessor. Chart and its Parent must be set before Draw runs, because the
 * spacing and left edge come from them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using MatchTrader.Frame.Core.Klines;
using globalSingleton = MatchTrader.Frame.Core.GlobalSingleton;

namespace MatchTrader.Frame.Core.Klines.ChartDraws
{
    /// <summary>
    /// 圆形
    /// </summary>
    public class DrawCircle : DrawBase
    {
        public override void Draw(Graphics g,
            Color color,
            float x,
            float lastX,
            List<string> keyCollection,
            Dictionary<string, DrawValueModel> value,
            Dictionary<string, DrawValueModel> lastValue,
            out List<Region> region)
        {
            // Assigned first to satisfy the out parameter. An empty keyCollection still returns
            // one region, built from an empty path.
            region = new List<Region>();

            var myKWidth = Chart.Parent.KWidth;
            var myKSpace = Chart.Parent.KSpace;
            var myLeft = Chart.Parent.Left;

            // Uses the same integer marker spacing as Draw4BrokenLine, but with no minute-chart
            // variant.
            var myColNum = 60 / (myKWidth + myKSpace);
            // If KWidth + KSpace is over 60, myColNum and myOffset are 0. The float modulo below
            // then gives NaN and the test is false, so no markers are drawn.
            var myOffset = myColNum * (myKWidth + myKSpace);

            var myMarkX = myKWidth / 2 + myOffset + myLeft;

            //绘制点击响应面
            using (var myPen = new Pen(color, 8))
            {
                using (var myPath = new GraphicsPath())
                {
                    foreach (var key in keyCollection)
                    {
                        // value[key] is read without a check, so every key must be present in the
                        // current point's dictionary.
                        var to = new PointF(x, (float)value[key].Y);
                        // A 2x2 px circle is drawn at each point. Its outline, widened by 8 px,
                        // becomes the clickable area.
                        var myRectangle = new RectangleF(to.X - 1, to.Y - 1, 2, 2);
                        using (var myCirclePen = new Pen(color))
                        {
                            g.DrawEllipse(myCirclePen, myRectangle);
                        }
                        myPath.AddEllipse(myRectangle);

                        // Widen replaces the whole path, so circles added for earlier keys are
                        // widened again.
                        myPath.Widen(myPen);

                        if (Chart.Selected && (x - myMarkX) % myOffset == 0)
                        {
                            using (var myBrush = new SolidBrush(color))
                            {
                                g.FillRectangle(myBrush, x - 2, (float)value[key].Y - 2, 4, 4);
                            }
                        }
                    }

                    // One region covers all keys at this point.
                    region.Add(new Region(myPath));
                }
            }
        }
    }
}
