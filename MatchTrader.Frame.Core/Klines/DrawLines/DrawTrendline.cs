/*
 * Draws a straight line through two handle points. Segment computes the screen ends, and HitTest
 * and Draw both use it, so the clickable line is exactly the drawn one.
 */
using System.Drawing;
namespace MatchTrader.Frame.Core.Klines.DrawLines
{
    /// <summary>
    /// 趋势线：过两点的直线，IsShowLong时两端延长到区域边缘
    /// </summary>
    public class DrawTrendline : DrawLineBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DrawTrendline()
        {
            AllPointCount = 2;
        }

        /// <summary>
        /// 画出的线段（延长时为延长后的两端）
        /// </summary>
        private PointF[] Segment()
        {
            PointF a = ToScreen(HandlePointList[0]);
            PointF b = ToScreen(HandlePointList[1]);
            // Each end goes to Far with the opposite end as first argument, one call per
            // direction.
            return IsShowLong ? new[] { Far(b, a), Far(a, b) } : new[] { a, b };
        }

        /// <summary>
        /// 点中线段或控制点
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
