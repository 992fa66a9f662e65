/*
 * Turns the prices of two handle points into horizontal lines at fixed fractions between and
 * beyond them. Level maps a ratio to a price, and LeftX picks where the lines begin. HitTest and
 * Draw both reuse these together with the parent's ValueToY, so hit areas and drawn lines
 * coincide. Every line runs to the area's right edge.
 */
using System.Drawing;
namespace MatchTrader.Frame.Core.Klines.DrawLines
{
    /// <summary>
    /// 黄金分割线：两点价格之间按黄金分割比例画水平线（0在第二点，1在第一点），并标注比例和价格
    /// </summary>
    public class DrawGoldDivisioLine : DrawLineBase
    {
        /// <summary>
        /// 分割比例
        /// </summary>
        private static readonly decimal[] Ratios = { 0m, 0.236m, 0.382m, 0.5m, 0.618m, 1m, 1.618m };

        /// <summary>
        /// 构造函数
        /// </summary>
        public DrawGoldDivisioLine()
        {
            AllPointCount = 2;
        }

        /// <summary>
        /// 比例对应的价格
        /// </summary>
        private decimal Level(decimal ratio)
        {
            decimal v0 = HandlePointList[0].Value;
            decimal v1 = HandlePointList[1].Value;
            // Example: first point 100, second 200: ratio 0.382 gives 200 - 100*0.382 = 161.8, and
            // 1.618 gives 38.2, beyond the first point.
            return v1 - (v1 - v0) * ratio;
        }

        /// <summary>
        /// 水平线的左端：两点中靠左的一点，IsShowLong时为区域左边缘
        /// </summary>
        private float LeftX()
        {
            if (IsShowLong)
            {
                return Parent.Left;
            }
            return System.Math.Min(TimeToX(HandlePointList[0].time), TimeToX(HandlePointList[1].time));
        }

        /// <summary>
        /// 点中任一条水平线或控制点
        /// </summary>
        public override bool HitTest(int x, int y)
        {
            PointF a = new PointF(LeftX(), 0);
            PointF b = new PointF(Parent.Left + Parent.Width, 0);
            foreach (decimal r in Ratios)
            {
                // PointF is a value type, so setting the locals' Y moves only this test segment,
                // one level per pass.
                a.Y = b.Y = Parent.ValueToY(Level(r));
                if (NearSegment(x, y, a, b))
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
            float left = LeftX();
            float right = Parent.Left + Parent.Width;
            using (Pen pen = CreatePen())
            using (Font font = new Font("宋体", 9))
            using (SolidBrush brush = new SolidBrush(LineColor))
            {
                foreach (decimal r in Ratios)
                {
                    decimal value = Level(r);
                    float y = Parent.ValueToY(value);
                    g.DrawLine(pen, left, y, right, y);
                    // Label example: ratio 0.382 at price 161.8 reads "38.2%  161.80", placed 13
                    // px above its line.
                    g.DrawString((r * 100).ToString("0.0") + "%  " + value.ToString("0.00"), font, brush, left + 2, y - 13);
                }
            }
            DrawHandlePoints(g);
        }
    }
}
