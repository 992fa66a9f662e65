/*
 * Places each drawing tool on one main pane of 100 daily bars with 60 shown, and checks HitTest
 * against pixels computed from the tool's own handle points. At turns a bar index and value into
 * pixels through TimeToX and ValueToY. Place adds the first point with AddDraw and the rest with
 * AddDrawPoint, and Between interpolates between two handle points in pixel space. Most tests
 * check twice: once as placed, and once after Rescale changes bar width, spacing and skip count
 * and recomputes the drawing. Handle points hold times and values, so the expected pixels are
 * worked out from them again each round.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MatchServer.Model;
using MatchTrader.Frame.Core;
using MatchTrader.Frame.Core.Klines;
using MatchTrader.Frame.Core.Klines.DrawLines;
using Xunit;

namespace MatchTrader.Tests
{
    /// <summary>
    /// The drawing tools the type-3 quick keys name, placed through a pane as the k-line view
    /// places them: each completes after its points, is hit on what it draws and missed away from
    /// it, and still passes through its points' times and values after a zoom and a scroll.
    /// </summary>
    public class DrawLineTests
    {
        readonly List<KLineModel> bars = new List<KLineModel>();
        /// <summary>
        /// The bars and pane are fresh for every test, because xUnit builds a new instance per test
        /// method.
        /// </summary>
        readonly Section pane = new Section(600, 300, 0, 0, 0, 0, 5, 5, 60) { HeadHight = 20, IsMain = true, ShowKNum = 60 };

        public DrawLineTests()
        {
            for (int i = 0; i < 100; i++)
            {
                // i/10m adds a slow rise on top of the 7 and 3 cycles. For example, bar 63 closes
                // at 26.3 and bar 69 at 32.9.
                decimal close = 20m + i % 7 - i % 3 * 0.5m + i / 10m;
                bars.Add(new KLineModel { time = 1500000000 + i * 86400, Open = close - 0.2m, High = close + 0.4m, Low = close - 0.6m, Close = close, Volume = 100 });
            }
            pane.KlineSafeCollection = new KlineSafeCollection();
            pane.KlineSafeCollection.Set(bars);
            pane.AddChart("KChart");
            pane.ComputeData(0);
            pane.ComputeDraw();
        }

        /// <summary>Screen point of a bar's time and a value (dy pixels below it).</summary>
        Point At(int bar, decimal value, int dy = 0)
        {
            // Rounds y to a whole pixel. dy moves the point down, which is used to test misses
            // just off a line.
            return new Point(pane.TimeToX(bars[bar].time), (int)Math.Round(pane.ValueToY(value)) + dy);
        }

        /// <summary>Places the tool point by point; it is complete at the last one only.</summary>
        DrawLineBase Place(string name, params Point[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                // AddDraw starts a tool by name and AddDrawPoint adds to the tool in progress.
                // Each returns true only when the tool has all its points.
                bool done = i == 0 ? pane.AddDraw(name, points[i].X, points[i].Y) : pane.AddDrawPoint(points[i].X, points[i].Y);
                Assert.True(done == (i == points.Length - 1), name + " point " + i);
            }
            // The tool just placed is the last entry in DrawLineList.
            return pane.DrawLineList.Last();
        }

        /// <summary>Zoom in and scroll back ten bars, as the arrow keys do.</summary>
        void Rescale()
        {
            // Width 10 plus space 6 gives 16 px per bar, so 600/16 = 37 bars fit. SkipNum 10 moves
            // the view ten bars back.
            pane.KWidth = 10;
            pane.KSpace = 6;
            pane.ShowKNum = 600 / 16;
            pane.SkipNum = 10;
            pane.ComputeDraw();
        }

        static bool Hit(DrawLineBase draw, Point p)
        {
            return draw.HitTest(p.X, p.Y);
        }

        /// <summary>The pixel point a fraction of the way between two of the tool's points.</summary>
        Point Between(DrawLineBase draw, int i, int j, float f)
        {
            // Pixels are recomputed from the stored time and Value on each call, so a fraction
            // stays valid after Rescale. An f outside 0..1 gives a point beyond either end.
            HandlePoint a = draw.HandlePointList[i], b = draw.HandlePointList[j];
            float ax = pane.TimeToX(a.time), ay = pane.ValueToY(a.Value);
            return new Point((int)Math.Round(ax + (pane.TimeToX(b.time) - ax) * f), (int)Math.Round(ay + (pane.ValueToY(b.Value) - ay) * f));
        }

        [Fact]
        public void Factory_ProducesEachQuickKeyToolAndNothingForAnUnknownName()
        {
            var names = new Dictionary<string, Type>
            {
                { "Vertically", typeof(DrawVertically) }, { "Trendline", typeof(DrawTrendline) }, { "ChannelLine", typeof(DrawChannelLine) },
                { "UpGannLine", typeof(DrawUpGannLine) }, { "DownGannLine", typeof(DrawDownGannLine) }, { "GoldDivisioLine", typeof(DrawGoldDivisioLine) },
                { "GoldDivisioArcs", typeof(DrawGoldDivisioArcs) }, { "FibonacciLine", typeof(DrawFibonacciLine) },
                { "LinearRegression", typeof(DrawLinearRegression) }, { "Label", typeof(DrawLabel) }
            };
            foreach (var name in names)
            {
                // Each quick-key name maps to its own tool type.
                Assert.Equal(name.Value, DrawLineFactory.ProduceDrawLine(name.Key).GetType());
            }
            // An unknown name is refused and nothing is added to the pane.
            Assert.False(pane.AddDraw("NoSuchLine", 100, 100));
            Assert.Empty(pane.DrawLineList);
        }

        [Fact]
        public void Trendline_RunsBetweenItsPoints_ExtendsWhenShowLong_AndDragsByBars()
        {
            DrawLineBase line = Place("Trendline", At(60, 26), At(80, 22));
            Assert.Equal(2, line.HandlePointList.Count);
            foreach (bool rescaled in new[] { false, true })
            {
                // The midpoint hits. A point 12 px below misses, and so does one 30% past the
                // second point, because the line ends there until it is extended.
                Assert.True(Hit(line, Between(line, 0, 1, 0.5f)), "mid, rescaled " + rescaled);
                Assert.False(Hit(line, Between(line, 0, 1, 0.5f) + new Size(0, 12)));
                Assert.False(Hit(line, Between(line, 0, 1, 1.3f)));
                Rescale();
            }
            // scrolled until the first point is past the left edge: the line still runs through both
            pane.SkipNum = 0;
            pane.ComputeDraw();
            // A negative index confirms that the first point is off screen.
            Assert.True(pane.TimeToIndex(line.HandlePointList[0].time) < 0);
            float y0 = pane.ValueToY(line.HandlePointList[0].Value), y1 = pane.ValueToY(line.HandlePointList[1].Value);
            // Bar 70 lies halfway in time between bars 60 and 80, so the mean of the two y values
            // is on the line.
            Assert.True(Hit(line, new Point(pane.TimeToX(bars[70].time), (int)Math.Round((y0 + y1) / 2))));
            Rescale();

            // Setting the second argument to true extends the line, so points beyond both ends now
            // hit.
            line.ModifyProperty(Color.Red, true, "");
            Assert.True(Hit(line, Between(line, 0, 1, 1.3f)));
            Assert.True(Hit(line, Between(line, 0, 1, -0.5f)));

            // dragged 32 px right (two bars at 16 px) through the pane, as the mouse drags it
            int handle;
            Point mid = Between(line, 0, 1, 0.5f);
            // Selecting away from the handle points gives handle -1, and both points then move
            // together.
            Assert.True(pane.SelectDraw(mid.X, mid.Y, out handle));
            Assert.Equal(-1, handle);
            // The drag is sent as 20 and 12 px steps. The assertions expect exactly two bars'
            // shift after both, taking bars 60 and 80 to 62 and 82.
            pane.DrawMove(20, 0);
            pane.DrawMove(12, 0);
            Assert.Equal(bars[62].time, line.HandlePointList[0].time);
            Assert.Equal(bars[82].time, line.HandlePointList[1].time);
        }

        [Fact]
        public void ChannelLine_IsTheTrendlineAndItsParallelThroughTheThirdPoint()
        {
            DrawLineBase line = Place("ChannelLine", At(60, 26), At(80, 24), At(60, 22));
            foreach (bool rescaled in new[] { false, true })
            {
                Point mid = Between(line, 0, 1, 0.5f);
                // Between with i equal to j and f of 0 gives a handle point's own pixel position.
                Point c = Between(line, 2, 2, 0);
                // The third point shares the first point's bar, so the parallel at mid.X is the
                // midpoint shifted by the third point's vertical offset from the first.
                Point parallel = new Point(mid.X, c.Y + mid.Y - Between(line, 0, 0, 0).Y);
                Assert.True(Hit(line, mid), "trend, rescaled " + rescaled);
                Assert.True(Hit(line, parallel), "parallel, rescaled " + rescaled);
                // Halfway between the two lines is inside the channel and must miss.
                Assert.False(Hit(line, new Point(mid.X, (mid.Y + parallel.Y) / 2)));
                Rescale();
            }
        }

        [Fact]
        public void GannLines_FanUpOrDownFromTheFirstPoint_WithTheOneByOneThroughTheSecond()
        {
            DrawLineBase up = Place("UpGannLine", At(60, 22), At(70, 24));
            DrawLineBase down = Place("DownGannLine", At(60, 22), At(70, 24));
            foreach (bool rescaled in new[] { false, true })
            {
                Point a = Between(up, 0, 0, 0), b = Between(up, 1, 1, 0);
                // The 1x1 ray runs from a through b; doubling b-a from a gives a point further
                // along it.
                Point oneByOne = new Point(2 * b.X - a.X, 2 * b.Y - a.Y);
                // Same x as b with twice its vertical change gives a point on the steeper 2x1 ray.
                Point twoByOne = new Point(b.X, 2 * b.Y - a.Y);
                // The mirror point has b's x with its offset from a flipped vertically.
                Point mirrored = new Point(b.X, 2 * a.Y - b.Y);
                Assert.True(Hit(up, oneByOne) && Hit(up, twoByOne), "up, rescaled " + rescaled);
                Assert.False(Hit(up, mirrored));
                // The down fan hits the mirror images of the up fan's points and misses the up
                // fan's 1x1 point.
                Assert.True(Hit(down, mirrored) && Hit(down, new Point(oneByOne.X, 2 * a.Y - oneByOne.Y)), "down, rescaled " + rescaled);
                Assert.False(Hit(down, oneByOne));
                // between the 1x1 and 2x1 rays
                Assert.False(Hit(up, new Point(b.X, (b.Y + twoByOne.Y) / 2)));
                Rescale();
            }
        }

        [Fact]
        public void GoldDivisioLine_LevelsLieAtTheRatiosOfTheTwoValues()
        {
            DrawLineBase line = Place("GoldDivisioLine", At(60, 20), At(80, 26));
            foreach (bool rescaled in new[] { false, true })
            {
                // The values are read again each round, since Rescale does not change them.
                decimal v0 = line.HandlePointList[0].Value, v1 = line.HandlePointList[1].Value;
                foreach (decimal r in new[] { 0m, 0.382m, 0.5m, 0.618m, 1m })
                {
                    // Levels at 0, 38.2, 50, 61.8 and 100 percent run from v1 back toward v0,
                    // checked at bar 85 to the right of both points. For example, values near 20
                    // and 26 put the 0.5 level near 23.
                    Assert.True(Hit(line, At(85, v1 - (v1 - v0) * r)), r + ", rescaled " + rescaled);
                }
                Assert.False(Hit(line, At(85, v1 - (v1 - v0) * 0.44m)));
                // At bar 55, left of the first point, the levels do not reach.
                Assert.False(Hit(line, At(55, v1 - (v1 - v0) * 0.5m)));
                Rescale();
            }
            line.ModifyProperty(Color.Red, true, "");
            // With the extension on, the levels reach bar 55 too.
            Assert.True(Hit(line, At(55, line.HandlePointList[1].Value)));
        }

        [Fact]
        public void GoldDivisioArcs_ArcsAroundTheSecondPointOnTheFirstPointsSide()
        {
            DrawLineBase arcs = Place("GoldDivisioArcs", At(60, 26), At(80, 21));
            foreach (bool rescaled in new[] { false, true })
            {
                Point a = Between(arcs, 0, 0, 0), b = Between(arcs, 1, 1, 0);
                // This is the pixel distance between the two points; the arc radii are fractions
                // of it around b.
                double len = Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
                foreach (double r in new[] { 0.382, 0.5, 0.618 })
                {
                    // The first point is left of b and at a higher value, so points straight above
                    // and left of b at each radius lie on its side and hit.
                    Assert.True(Hit(arcs, new Point(b.X, b.Y - (int)Math.Round(r * len))), r + ", rescaled " + rescaled);
                    Assert.True(Hit(arcs, new Point(b.X - (int)Math.Round(r * len), b.Y)));
                }
                Assert.False(Hit(arcs, new Point(b.X, b.Y - (int)Math.Round(0.44 * len))));
                // Below b is the side away from the first point, where no arc is drawn.
                Assert.False(Hit(arcs, new Point(b.X, b.Y + (int)Math.Round(0.5 * len))));
                Rescale();
            }
        }

        [Fact]
        public void FibonacciLine_StandsAtFibonacciBarCountsFromItsPoint()
        {
            DrawLineBase line = Place("FibonacciLine", At(55, 22));
            foreach (bool rescaled in new[] { false, true })
            {
                foreach (int count in new[] { 0, 3, 5, 8, 13, 21, 34 })
                {
                    // The lines stand 0, 3, 5, 8, 13, 21 and 34 bars after bar 55. They are hit at
                    // value 25, away from the placed value of 22.
                    Assert.True(Hit(line, At(55 + count, 25)), count + ", rescaled " + rescaled);
                }
                // Bar counts 6 and 27 are not in the sequence, so they miss.
                Assert.False(Hit(line, At(55 + 6, 25)));
                Assert.False(Hit(line, At(55 + 27, 25)));
                Rescale();
            }
        }

        [Fact]
        public void LinearRegression_IsTheLeastSquaresLineOfTheClosesBetweenItsTimes()
        {
            // The points are given right to left, bar 69 then bar 63. The checks expect the line
            // from the closes of bars 63 to 69, not from the value 34.
            DrawLineBase line = Place("LinearRegression", At(69, 34), At(63, 34));
            double n = 7, sx = 0, sy = 0, sxy = 0, sxx = 0;
            for (int i = 63; i <= 69; i++)
            {
                double c = (double)bars[i].Close;
                sx += i; sy += c; sxy += i * c; sxx += i * i;
            }
            // This is ordinary least squares with x as the bar index and y as the close, over n =
            // 7 bars.
            double slope = (n * sxy - sx * sy) / (n * sxx - sx * sx);
            double intercept = (sy - slope * sx) / n;
            // Confirms the closes really rise, so a flat line could not pass the checks below.
            Assert.True(slope > 0.5, "slope " + slope);
            foreach (bool rescaled in new[] { false, true })
            {
                foreach (int i in new[] { 63, 66, 69 })
                {
                    Assert.True(Hit(line, At(i, (decimal)(intercept + slope * i))), i + ", rescaled " + rescaled);
                    // A point 15 px below the fitted value must miss.
                    Assert.False(Hit(line, At(i, (decimal)(intercept + slope * i), 15)), i + " off, rescaled " + rescaled);
                }
                // At bar 66, the value fitted for bar 63 lies off a rising line.
                Assert.False(Hit(line, At(66, (decimal)(intercept + slope * 63))));
                Rescale();
            }
        }

        [Fact]
        public void Label_ShowsItsNoteAtItsPoint_AndTakesANewNoteThroughThePane()
        {
            DrawLineBase label = Place("Label", At(70, 24));
            Point p = At(70, 24);
            // The note box sits right of and below the point. An offset of 8,6 hits, while -10,-10
            // and 120 px to the right miss with the default note.
            Assert.True(Hit(label, p + new Size(8, 6)));
            Assert.False(Hit(label, p + new Size(-10, -10)));
            Assert.False(Hit(label, p + new Size(120, 6)));

            int handle;
            Assert.True(pane.SelectDraw(p.X + 8, p.Y + 6, out handle));
            // The default note of a new label is read back through the pane's selection.
            Assert.Equal("文字", pane.GetDrawProperty().Note);
            // A longer note widens the box so that 120 px to the right now hits, and the colour
            // goes to the label itself.
            pane.ModifyDrawProperty(Color.Yellow, false, "a much longer note here");
            Assert.Equal(Color.Yellow, label.LineColor);
            Assert.True(Hit(label, p + new Size(120, 6)));
            Rescale();
            // After Rescale, the box follows the label's stored time and value.
            Assert.True(Hit(label, At(70, label.HandlePointList[0].Value) + new Size(120, 6)));
        }
    }
}
