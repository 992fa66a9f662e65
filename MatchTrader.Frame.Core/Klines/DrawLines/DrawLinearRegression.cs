/*
 * Fits a least-squares line to the closing prices of the bars between the two handle points'
 * times. The line is drawn from the first to the last of those bars. Segment redoes the fit on
 * every call and writes the fitted prices back into the handle points, so HitTest and Draw both
 * refresh them. The prices the points held before are never used for the fit.
 */
using System.Collections.Generic;
using System.Drawing;
using MatchServer.Model;
namespace MatchTrader.Frame.Core.Klines.DrawLines
{
    /// <summary>
    /// 线性回归线：两点时间之间各K线收盘价的最小二乘直线，IsShowLong时两端延长
    /// </summary>
    public class DrawLinearRegression : DrawLineBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DrawLinearRegression()
        {
            AllPointCount = 2;
        }

        /// <summary>
        /// 回归线在首末两根K线处的屏幕坐标
        /// </summary>
        private PointF[] Segment()
        {
            List<KLineModel> list = Parent.KLineCollection;
            // With no bars there is nothing to fit, so the handle points are returned as placed.
            if (list.Count == 0)
            {
                return new[] { ToScreen(HandlePointList[0]), ToScreen(HandlePointList[1]) };
            }
            int i0 = TimeToBar(HandlePointList[0].time);
            int i1 = TimeToBar(HandlePointList[1].time);
            // The points may come in either order: lo and hi are the earlier and later bar, and lo
            // is kept at or above 0.
            int lo = System.Math.Max(0, System.Math.Min(i0, i1));
            int hi = System.Math.Max(i0, i1);
            // 以K线索引为x、收盘价为y：斜率 = Σ(x-x̄)(y-ȳ) / Σ(x-x̄)²
            int n = hi - lo + 1;
            double mx = (lo + hi) / 2.0;
            double my = 0;
            for (int i = lo; i <= hi; i++)
            {
                my += (double)list[i].Close / n;
            }
            double sxy = 0;
            double sxx = 0;
            for (int i = lo; i <= hi; i++)
            {
                sxy += (i - mx) * ((double)list[i].Close - my);
                sxx += (i - mx) * (i - mx);
            }
            // sxx is zero only when a single bar is covered; the slope is then 0 and the line is
            // flat at that bar's close.
            double slope = sxx == 0 ? 0 : sxy / sxx;
            // 控制点只取时间，价格放到回归线上，选中时的控制点就在线上
            HandlePointList[0].Value = (decimal)(my + slope * (i0 - mx));
            HandlePointList[1].Value = (decimal)(my + slope * (i1 - mx));
            PointF a = new PointF(BarToX(lo), Parent.ValueToY((decimal)(my + slope * (lo - mx))));
            PointF b = new PointF(BarToX(hi), Parent.ValueToY((decimal)(my + slope * (hi - mx))));
            // With one bar, a and b coincide and give no direction to extend along, so the plain
            // segment is returned.
            return IsShowLong && n > 1 ? new[] { Far(b, a), Far(a, b) } : new[] { a, b };
        }

        /// <summary>
        /// 点中回归线或控制点
        /// </summary>
        public override bool HitTest(int x, int y)
        {
            PointF[] s = Segment();
            return NearSegment(x, y, s[0], s[1]) || base.HitTest(x, y);
        }

        /// <summary>
        /// 绘制
        /// </summary>
        public override void Draw(Graphics g)
        {
            PointF[] s = Segment();
            using (Pen pen = CreatePen())
            {
                g.DrawLine(pen, s[0], s[1]);
            }
            DrawHandlePoints(g);
        }
    }
}
