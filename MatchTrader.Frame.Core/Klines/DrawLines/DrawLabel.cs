/*
 * Shows the Note text with its top-left corner at the single handle point. Bounds measures the
 * text, and HitTest and Draw both use it. A click anywhere inside the text box therefore selects
 * the label, and the selection frame outlines that same box.
 */
using System.Drawing;
namespace MatchTrader.Frame.Core.Klines.DrawLines
{
    /// <summary>
    /// 文字：在一点处（左上角）显示Note的文本
    /// </summary>
    public class DrawLabel : DrawLineBase
    {
        /// <summary>
        /// 字体
        /// </summary>
        private static readonly Font LabelFont = new Font("宋体", 10);

        /// <summary>
        /// 构造函数
        /// </summary>
        public DrawLabel()
        {
            AllPointCount = 1;
            // Default text gives a freshly placed label something to show and to click.
            Note = "文字";
        }

        /// <summary>
        /// 文本所占的矩形
        /// </summary>
        private RectangleF Bounds()
        {
            PointF p = ToScreen(HandlePointList[0]);
            // HitTest has no Graphics of its own, so a throwaway 1×1 bitmap supplies one for
            // MeasureString and is disposed right after.
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // A null Note measures as empty text.
                return new RectangleF(p, g.MeasureString(Note ?? string.Empty, LabelFont));
            }
        }

        /// <summary>
        /// 点中文本或控制点
        /// </summary>
        public override bool HitTest(int x, int y)
        {
            return Bounds().Contains(x, y) || base.HitTest(x, y);
        }

        /// <summary>
        /// 绘制文本，选中时加框
        /// </summary>
        public override void Draw(Graphics g)
        {
            RectangleF r = Bounds();
            using (SolidBrush brush = new SolidBrush(LineColor))
            {
                g.DrawString(Note ?? string.Empty, LabelFont, brush, r.Location);
            }
            if (Selected)
            {
                using (Pen pen = new Pen(LineColor, 1))
                {
                    g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                }
            }
            DrawHandlePoints(g);
        }
    }
}
