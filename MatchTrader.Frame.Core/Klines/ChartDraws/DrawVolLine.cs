/*
 * Draws one volume bar as an outlined rectangle from the vol Y down to the zero Y, centred on x
 * with the candle width and filled inside the outline. The bar's Type value chooses the global up
 * or down colours. The region list is left empty, so volume bars never take part in hit testing.
 */
using System.Drawing;
using System.Collections.Generic;
using MatchServer.Model;

namespace MatchTrader.Frame.Core.Klines.ChartDraws
{
    /// <summary>
    /// 绘制成交量
    /// </summary>
    public class DrawVolLine : DrawBase
    {
        public override void Draw(Graphics g, Color color, float x, float lastX, List<string> keyCollection, Dictionary<string, DrawValueModel> value, Dictionary<string, DrawValueModel> lastValue, out List<Region> region)
        {
            region = new List<Region>();
            GlobalSingleton global = GlobalSingleton.CreateInstance();
            // value must hold the vol, zero and Type keys; if one is missing, the dictionary
            // lookup throws.
            var y = value["vol"].Y;
            var zero = value["zero"].Y;
            // Type 1 picks the up colors and any other value picks the down colors; both branches
            // draw the same rectangle.
            var type =(int) value["Type"].Value;
            Color strickColor;
            Color fillColor;
            if (type == 1)
            {
                strickColor = global.SysSettingColor.UpKlineColor;
                fillColor = global.SysSettingColor.UpKFillColor;
            }
            else
            {
                strickColor = global.SysSettingColor.DownKLineColor;
                fillColor = global.SysSettingColor.DownKFillColor;
            }

            Pen strickPen = new Pen(strickColor);
            SolidBrush fillBrush = new SolidBrush(fillColor);
            if (type == 1)
            {
                // y is above zero on screen, so zero - y is the bar height in pixels.
                g.DrawRectangle(strickPen, new Rectangle((int)(x - Chart.Parent.KWidth / 2), (int)y, Chart.Parent.KWidth, (int)(zero - y)));
                // Example: with x 100 and KWidth 6 the outline runs from 97 with width 6, and the
                // fill starts at 98 with width 5, one pixel inside the top and left edges.
                g.FillRectangle(fillBrush, new Rectangle((int)(x - Chart.Parent.KWidth / 2 + 1), (int)y + 1, Chart.Parent.KWidth - 1, (int)(zero - y) - 1));
            }
            else
            {
                g.DrawRectangle(strickPen, new Rectangle((int)(x - Chart.Parent.KWidth / 2), (int)y, Chart.Parent.KWidth, (int)(zero - y)));
                g.FillRectangle(fillBrush, new Rectangle((int)(x - Chart.Parent.KWidth / 2 + 1), (int)y + 1, Chart.Parent.KWidth - 1, (int)(zero - y) - 1));
            }
            // The pen and brush are created for each bar, so they are disposed here to release
            // their GDI handles.
            strickPen.Dispose();
            fillBrush.Dispose();
        }
    }
}
