/*
 * Draws three half-circle arcs centred on the second handle point, with radii at fixed fractions
 * of the distance between the two points, plus the segment joining them. HitTest and Draw each
 * recompute the screen points and the upper or lower choice from the handle points, so the arcs
 * follow the points as they move.
 */
using System.Drawing;
namespace MatchTrader.Frame.Core.Klines.DrawLines
{
    /// <summary>
    /// 黄金分割弧：以第二点为圆心，两点距离的0.382、0.5、0.618为半径，朝第一点一侧画半圆，并连接两点
    /// </summary>
    public class DrawGoldDivisioArcs : DrawLineBase
    {
        /// <summary>
        /// 分割比例
        /// </summary>
        private static readonly float[] Ratios = { 0.382f, 0.5f, 0.618f };

        /// <summary>
        /// 构造函数
        /// </summary>
        public DrawGoldDivisioArcs()
        {
            AllPointCount = 2;
        }

        /// <summary>
        /// 两点距离（像素）
        /// </summary>
        private static float Distance(PointF a, PointF b)
        {
            // Euclidean distance in screen pixels.
            return (float)System.Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }

        /// <summary>
        /// 点中某条弧、两点连线或控制点
        /// </summary>
        public override bool HitTest(int x, int y)
        {
            PointF a = ToScreen(HandlePointList[0]);
            PointF b = ToScreen(HandlePointList[1]);
            // The cursor's distance from the centre is compared against each radius below.
            float d = Distance(new PointF(x, y), b);
            // Screen Y grows downward, so a.Y <= b.Y means the first point is above or level with
            // the centre and the arcs open upward.
            bool upper = a.Y <= b.Y;
            // Only the half-plane holding the arcs counts, widened by HandleSize past the centre's
            // row. A cursor at the right radius on the other side does not hit an arc.
            if (upper ? y <= b.Y + HandleSize : y >= b.Y - HandleSize)
            {
                foreach (float r in Ratios)
                {
                    // Example: a=(0,0), b=(0,100) gives radii 38.2, 50 and 61.8; cursor (0,50) is
                    // 50 from b and hits the 0.5 arc.
                    if (System.Math.Abs(d - r * Distance(a, b)) <= HandleSize)
                    {
                        return true;
                    }
                }
            }
            return NearSegment(x, y, a, b) || base.HitTest(x, y);
        }

        /// <summary>
        /// 绘制
        /// </summary>
        public override void Draw(Graphics g)
        {
            PointF a = ToScreen(HandlePointList[0]);
            PointF b = ToScreen(HandlePointList[1]);
            float len = Distance(a, b);
            using (Pen pen = CreatePen())
            using (Font font = new Font("宋体", 9))
            using (SolidBrush brush = new SolidBrush(LineColor))
            {
                g.DrawLine(pen, a, b);
                // Arcs and their labels are skipped when the points are under one pixel apart; the
                // joining segment is still drawn.
                if (len >= 1)
                {
                    // 屏幕角度顺时针：180°起扫180°为上半圆，0°起为下半圆
                    bool upper = a.Y <= b.Y;
                    foreach (float r in Ratios)
                    {
                        float radius = r * len;
                        g.DrawArc(pen, b.X - radius, b.Y - radius, 2 * radius, 2 * radius, upper ? 180 : 0, 180);
                        // Labels sit 2 px right of the centre's column, just above the top of each
                        // upper arc or at the lowest point of each lower arc.
                        g.DrawString(r.ToString("0.000"), font, brush, b.X + 2, upper ? b.Y - radius - 13 : b.Y + radius);
                    }
                }
            }
            DrawHandlePoints(g);
        }
    }
}
