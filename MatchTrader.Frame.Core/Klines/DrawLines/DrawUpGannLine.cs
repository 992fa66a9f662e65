/*
 * Draws a fan of nine rays from the first handle point, scaled from the horizontal and vertical
 * gaps to the second point. Fan builds each ray as start, unit point and far end in screen
 * coordinates. HitTest checks start to far end; Draw uses the same list, labelling each ray from
 * the Rays row at the same index. The down variant reuses all of this through the protected
 * constructor and only flips the vertical direction.
 */
using System.Collections.Generic;
using System.Drawing;
namespace MatchTrader.Frame.Core.Klines.DrawLines
{
    /// <summary>
    /// 上甘氏线：从第一点向上发出的扇形射线（价格×时间 1×8 … 1×1 … 8×1），
    /// 第二点与第一点的横、纵距离为一个时间单位和一个价格单位（1×1线过第二点）
    /// </summary>
    public class DrawUpGannLine : DrawLineBase
    {
        /// <summary>
        /// 各射线的价格、时间单位数
        /// </summary>
        private static readonly int[,] Rays = { { 1, 8 }, { 1, 4 }, { 1, 3 }, { 1, 2 }, { 1, 1 }, { 2, 1 }, { 3, 1 }, { 4, 1 }, { 8, 1 } };

        /// <summary>
        /// 向上（true）或向下
        /// </summary>
        private readonly bool rising;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DrawUpGannLine() : this(true)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        protected DrawUpGannLine(bool rising)
        {
            this.rising = rising;
            AllPointCount = 2;
        }

        /// <summary>
        /// 各射线（起点、单位点、远端）；两点横纵都重合时没有射线
        /// </summary>
        private List<PointF[]> Fan()
        {
            List<PointF[]> list = new List<PointF[]>();
            PointF a = ToScreen(HandlePointList[0]);
            PointF b = ToScreen(HandlePointList[1]);
            // 时间方向随第二点，价格方向由上/下决定（屏幕Y向下为正）
            float dx = b.X - a.X;
            // Only the size of the vertical gap is kept; its sign comes from rising. A second
            // point on the other side still yields a fan on the chosen side, and the 1×1 ray then
            // passes through its mirror image, not the point.
            float dy = System.Math.Abs(b.Y - a.Y) * (rising ? -1 : 1);
            // Points at the same screen position would give nine zero-length rays, so none are
            // built.
            if (dx == 0 && dy == 0)
            {
                return list;
            }
            for (int i = 0; i < Rays.GetLength(0); i++)
            {
                // Rows give price units then time units. With a=(100,200) and b=(120,180) rising,
                // dx=20 and dy=-20. The 2×1 unit point is then (120,160) and the 1×8 one
                // (260,180).
                PointF unit = new PointF(a.X + dx * Rays[i, 1], a.Y + dy * Rays[i, 0]);
                list.Add(new[] { a, unit, Far(a, unit) });
            }
            return list;
        }

        /// <summary>
        /// 点中任一条射线或控制点
        /// </summary>
        public override bool HitTest(int x, int y)
        {
            foreach (PointF[] ray in Fan())
            {
                if (NearSegment(x, y, ray[0], ray[2]))
                {
                    return true;
                }
            }
            return base.HitTest(x, y);
        }

        /// <summary>
        /// 绘制射线，并在单位点旁标注比例
        /// </summary>
        public override void Draw(Graphics g)
        {
            List<PointF[]> fan = Fan();
            using (Pen pen = CreatePen())
            using (Font font = new Font("宋体", 9))
            using (SolidBrush brush = new SolidBrush(LineColor))
            {
                for (int i = 0; i < fan.Count; i++)
                {
                    g.DrawLine(pen, fan[i][0], fan[i][2]);
                    // fan[i] matches Rays row i because Fan adds rays in row order; each label is
                    // drawn at its ray's unit point.
                    g.DrawString(Rays[i, 0] + "×" + Rays[i, 1], font, brush, fan[i][1]);
                }
            }
            DrawHandlePoints(g);
        }
    }
}
