/*
 * Draws a channel. It is a segment through the first two handle points and, once a third point
 * exists, a parallel segment of the same length and direction starting at that point. Segments
 * rebuilds both in screen coordinates on every call and optionally stretches them with Far.
 * HitTest and Draw both take their segments from it, so the clickable lines are the drawn ones.
 */
using System.Collections.Generic;
using System.Drawing;
namespace MatchTrader.Frame.Core.Klines.DrawLines
{
    /// <summary>
    /// 通道线：过前两点的直线，以及过第三点的平行线
    /// </summary>
    public class DrawChannelLine : DrawLineBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DrawChannelLine()
        {
            AllPointCount = 3;
        }

        /// <summary>
        /// 两条线段（放置第三点之前只有第一条），IsShowLong时延长
        /// </summary>
        private List<PointF[]> Segments()
        {
            // Requires at least two handle points; with exactly two, only the first segment is
            // returned.
            PointF a = ToScreen(HandlePointList[0]);
            PointF b = ToScreen(HandlePointList[1]);
            List<PointF[]> list = new List<PointF[]> { new[] { a, b } };
            if (HandlePointList.Count > 2)
            {
                PointF c = ToScreen(HandlePointList[2]);
                // The parallel's second end is c shifted by b minus a: a=(10,50), b=(30,40),
                // c=(10,80) gives (30,70).
                list.Add(new[] { c, new PointF(c.X + b.X - a.X, c.Y + b.Y - a.Y) });
            }
            if (IsShowLong)
            {
                foreach (PointF[] s in list)
                {
                    // The original first end is saved because s[0] is overwritten before the
                    // second Far call, which must still receive the unextended point. The arrays
                    // are new on each call, so overwriting them leaves the handle points
                    // untouched.
                    PointF p = s[0];
                    s[0] = Far(s[1], p);
                    s[1] = Far(p, s[1]);
                }
            }
            return list;
        }

        /// <summary>
        /// 点中任一条线或控制点
        /// </summary>
        public override bool HitTest(int x, int y)
        {
            foreach (PointF[] s in Segments())
            {
                if (NearSegment(x, y, s[0], s[1]))
                {
                    return true;
                }
            }
            return base.HitTest(x, y);
        }

        /// <summary>
        /// 绘制
        /// </summary>
        public override void Draw(Graphics g)
        {
            using (Pen pen = CreatePen())
            {
                foreach (PointF[] s in Segments())
                {
                    g.DrawLine(pen, s[0], s[1]);
                }
            }
            DrawHandlePoints(g);
        }
    }
}
