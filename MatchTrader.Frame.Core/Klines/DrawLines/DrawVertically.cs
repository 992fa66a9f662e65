/*
 * Draws a user-placed vertical line at one chosen time and lets it be picked with the mouse. The
 * single handle point's time is mapped to an x pixel through Parent.TimeToX for both hit testing
 * and drawing, so the line follows the chart's time axis.
 */
using System.Drawing;
namespace MatchTrader.Frame.Core.Klines.DrawLines
{
    /// <summary>
    /// 竖线
    /// </summary>
    public class DrawVertically : DrawLineBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DrawVertically()
        {
            // Only one handle point is needed because a vertical line is fixed by its time alone.
            AllPointCount = 1;
        }
        /// <summary>
        /// 选中数据
        /// </summary>
        /// <param name="X">X坐标</param>
        /// <param name="Y">Y坐标</param>
        /// <returns>是否选中</returns>
        public override bool HitTest(int X, int Y)
        {
            // Only X matters. A click within 3 pixels either side hits; for example, a line at x =
            // 200 is hit for X from 197 to 203, at any Y.
            int x = Parent.TimeToX(HandlePointList[0].time);
            if (x - 3 <= X && x + 3 >= X)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 绘制数据
        /// </summary>
        /// <param name="g">画板</param>
        public override void Draw(System.Drawing.Graphics g)
        {
            //创建画笔
            Pen p = new Pen(LineColor, 1);
            // A selected line is drawn 2 pixels wide instead of 1, so the first pen is disposed
            // and replaced.
            if (Selected)
            {
                p.Dispose();
                p = new Pen(LineColor, 2);
            }
            int x = Parent.TimeToX(HandlePointList[0].time);
            //将线画到画布上
            g.DrawLine(p, new PointF(x, 0), new PointF(x, Parent.Height + Parent.Top));
            p.Dispose();
            using (Font font = new Font("宋体", 10))
            using (SolidBrush brush = new SolidBrush(LineColor))
            {
                // The handle time is converted by Util.UnixToTime and written 3 pixels right of
                // the line and 30 pixels above the bottom edge, using the same colour as the line.
                g.DrawString(MatchTrader.Frame.Core.Util.UnixToTime(HandlePointList[0].time).ToString("yyyy年MM月dd日 HH:mm:ss"), font, brush, new PointF(x + 3, Parent.Height + Parent.Top - 30));
            }

        }
    }
}
