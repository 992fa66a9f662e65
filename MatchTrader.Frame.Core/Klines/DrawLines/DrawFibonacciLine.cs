/*
 * Places vertical lines at the bar of the single handle point and at Fibonacci offsets after it.
 * EachLine generates each line's x position and bar count and hands them to a callback until the
 * lines pass the area's right edge. HitTest's callback returns true to stop at the first line near
 * the cursor, while Draw's returns false so every line is visited.
 */
using System.Drawing;
namespace MatchTrader.Frame.Core.Klines.DrawLines
{
    /// <summary>
    /// 斐波那契线：从一点起，在第1、2、3、5、8、13……根K线处画竖线（含起点）
    /// </summary>
    public class DrawFibonacciLine : DrawLineBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DrawFibonacciLine()
        {
            AllPointCount = 1;
        }

        /// <summary>
        /// 对每条竖线调用action（参数：X坐标、K线数），到区域右边缘为止；action返回true时停止
        /// </summary>
        private bool EachLine(System.Func<float, int, bool> action)
        {
            // Right edge of the chart area; the first offset line beyond it ends generation.
            float right = Parent.Left + Parent.Width;
            int bar = TimeToBar(HandlePointList[0].time);
            // The starting line has count 0 and is passed to action before any right-edge check.
            if (action(BarToX(bar), 0))
            {
                return true;
            }
            // Trace: f0=1, f1=1 gives count 1; then next=2 makes f1=2, then 3, 5, 8, 13, so
            // offsets follow the sequence from its second term.
            for (int f0 = 1, f1 = 1; ; )
            {
                // 1, 2, 3, 5, 8 …（跳过重复的1）
                int count = f1;
                float x = BarToX(bar + count);
                if (x > right)
                {
                    return false;
                }
                if (action(x, count))
                {
                    return true;
                }
                int next = f0 + f1;
                f0 = f1;
                f1 = next;
            }
        }

        /// <summary>
        /// 点中任一条竖线
        /// </summary>
        public override bool HitTest(int x, int y)
        {
            // Only the horizontal distance matters because each line spans the full area height;
            // within HandleSize pixels of any line's x counts as a hit.
            return EachLine((lx, count) => System.Math.Abs(lx - x) <= HandleSize) || base.HitTest(x, y);
        }

        /// <summary>
        /// 绘制竖线，底部标注K线数（顶部是图例）
        /// </summary>
        public override void Draw(Graphics g)
        {
            using (Pen pen = CreatePen())
            using (Font font = new Font("宋体", 9))
            using (SolidBrush brush = new SolidBrush(LineColor))
            {
                float top = Parent.Top;
                float bottom = Parent.Top + Parent.Height;
                EachLine((x, count) =>
                {
                    g.DrawLine(pen, x, top, x, bottom);
                    // Counts are drawn 2 px right of each line and 14 px above the area bottom;
                    // the start line is labelled 0.
                    g.DrawString(count.ToString(), font, brush, x + 2, bottom - 14);
                    return false;
                });
            }
            DrawHandlePoints(g);
        }
    }
}
