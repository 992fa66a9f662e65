/*
 * Draws one line-style indicator value as thick segments joining each point to the one before it,
 * and builds a click region around them. For every key present in the previous value dictionary it
 * draws a 3 px segment and may add it to a path widened with an 8 px pen, and that path becomes
 * the single region returned. When the chart is selected, small squares mark points at a regular
 * horizontal spacing derived from the Parent's candle width and gap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using MatchTrader.Frame.Core.Klines;
using globalSingleton = MatchTrader.Frame.Core.GlobalSingleton;

namespace MatchTrader.Frame.Core.Klines.ChartDraws
{
    /// <summary>
    /// 4点线形图
    /// </summary>
    public class Draw4BrokenLine : DrawBase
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
            region = new List<Region>();

            var myKWidth = Chart.Parent.KWidth;
            var myKSpace = Chart.Parent.KSpace;
            var myLeft = Chart.Parent.Left;

            // myColNum is how many candle widths plus gaps fit in 60, myOffset is the width of
            // that many columns, and myMarkX is the centre of the column that far from Left; marks
            // repeat every myOffset from there.
            var myColNum = 60 / (myKWidth + myKSpace);
            var myOffset = myColNum * (myKWidth + myKSpace);

            var myMarkX = myKWidth / 2 + myOffset + myLeft;

            // Minute charts use AllKWidth as the column width instead, truncating each result to
            // int.
            if (Chart.Parent.IsMinitue)
            {
                myColNum = (int)(60f / Chart.Parent.AllKWidth);
                myOffset = (int)(myColNum * Chart.Parent.AllKWidth);

                myMarkX = (int)(Chart.Parent.AllKWidth / 2f + myOffset + myLeft);
            }

            //绘制点击响应面
            using (var myPen = new Pen(color, 8))
            {
                using (var myPath = new GraphicsPath())
                {
                    foreach (var key in keyCollection)
                    {
                        // Keys missing from lastValue, as on the first point, draw nothing; value
                        // must hold every key in keyCollection.
                        if (lastValue.ContainsKey(key))
                        {
                            var from = new PointF(lastX, (float)lastValue[key].Y);
                            var to = new PointF(x, (float)value[key].Y);
                            using (var myLinePen = new Pen(color, 3))
                            {
                                g.DrawLine(myLinePen, from, to);
                            }

                            // Only segments longer than 1 px in X or Y are added to the hit path,
                            // so flat and vertical segments can be clicked too.
                            if (Math.Abs(from.X - to.X) > 1.0 || Math.Abs(from.Y - to.Y) > 1.0)
                            {
                                myPath.AddLine(from, to);
                                myPath.Widen(myPen);
                            }

                            // A square is drawn only where x lies a whole number of myOffset steps
                            // from myMarkX, so x has to hit those positions exactly.
                            if (Chart.Selected && (x - myMarkX) % myOffset == 0)
                            {
                                using (var myBrush = new SolidBrush(color))
                                {
                                    g.FillRectangle(myBrush, x - 2, (float)value[key].Y - 2, 4, 4);
                                }
                            }
                        }
                    }

                    // One region per call, which is empty when no segment was added to the path.
                    region.Add(new Region(myPath));
                }
            }
        }
    }
}
