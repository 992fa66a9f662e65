/*
 * Draws one candlestick at column centre x: a wick from the low pixel to the high pixel, then, if
 * KWidth exceeds 1, a body outlined in the stroke colour and filled in the fill colour. The up or
 * down colours come from the global colour settings and are chosen from the open and close prices,
 * not their pixel positions.
 */
using MatchServer.Model;
using System.Collections.Generic;
using System.Drawing;

namespace MatchTrader.Frame.Core.Klines.ChartDraws
{
    public class DrawKLine : DrawBase
    {
        public override void Draw(Graphics g, Color color, float x, float lastX, List<string> keyCollection, Dictionary<string, DrawValueModel> value, Dictionary<string, DrawValueModel> lastValue, out List<Region> region)
        {
            region = new List<Region>();
            GlobalSingleton global = GlobalSingleton.CreateInstance();
           var open= value["open"].Y;
           var high = value["high"].Y;
           var low = value["low"].Y;
            var close = value["close"].Y;
            var openValue = value["open"].Value;
            var closeValue = value["close"].Value;
            Color strickColor;
            Color fillColor;
            // When open equals close, the bar takes the up colours if its close is at or above the
            // previous bar's close. It takes the down colours otherwise, or when there is no
            // previous close; for example open and close of 10 after a close of 9.5 is drawn as
            // up.
            if (openValue < closeValue)
            {
                strickColor = global.SysSettingColor.UpKlineColor;
                fillColor = global.SysSettingColor.UpKFillColor;
            }
            else if (openValue == closeValue)
            {
                if (lastValue != null&&lastValue.ContainsKey("close"))
                {
                    var lastCloseValue = lastValue["close"].Value;
                    if (closeValue >= lastCloseValue)
                    {
                        strickColor = global.SysSettingColor.UpKlineColor;
                        fillColor = global.SysSettingColor.UpKFillColor;
                    }
                    else
                    {
                        strickColor = global.SysSettingColor.DownKLineColor;
                        fillColor = global.SysSettingColor.DownKFillColor;
                    }
                }
                else
                {
                    strickColor = global.SysSettingColor.DownKLineColor;
                    fillColor = global.SysSettingColor.DownKFillColor;
                }
            }
            else
            {
                strickColor = global.SysSettingColor.DownKLineColor;
                fillColor = global.SysSettingColor.DownKFillColor;
            }
            Pen strickPen = new Pen(strickColor);
            SolidBrush fillBrush = new SolidBrush(fillColor);
            g.DrawLine(strickPen, new PointF(x, (float)low), new PointF(x, (float)value["high"].Y));
            // With KWidth 1 only the wick is drawn.
            if (Chart.Parent.KWidth > 1)
            {
                // A body at most one pixel tall is drawn as a horizontal tick at the open. KWidth
                // / 2 is integer division, so with KWidth 7 the body spans x - 3 to x + 4.
                if (close == open || System.Math.Abs(open - close) <= 1)
                {
                    g.DrawLine(strickPen, new PointF(x - Chart.Parent.KWidth / 2, (float)open), new PointF(x + Chart.Parent.KWidth / 2, (float)open));
                }
                else
                {
                    // Pixel Y grows downward, so open > close means the open is lower on screen
                    // and the body starts at the close. For open Y 120 and close Y 100 the outline
                    // is 20 tall from 100, and the fill is inset one pixel to start at 101 with
                    // height 19 so the outline stays visible.
                    if (open > close)
                    {
                        g.DrawRectangle(strickPen, new Rectangle((int)(x - Chart.Parent.KWidth / 2), (int)close, Chart.Parent.KWidth, (int)(open - close)));
                        g.FillRectangle(fillBrush, new Rectangle((int)(x - Chart.Parent.KWidth / 2 + 1), (int)close + 1, Chart.Parent.KWidth - 1, (int)(open - close) - 1));
                    }
                    else
                    {
                        g.DrawRectangle(strickPen, new Rectangle((int)(x - Chart.Parent.KWidth / 2), (int)open, Chart.Parent.KWidth, (int)(close - open)));
                        g.FillRectangle(fillBrush, new Rectangle((int)(x - Chart.Parent.KWidth / 2 + 1), (int)open + 1, Chart.Parent.KWidth - 1, (int)(close - open) - 1));
                    }
                }
            }
            strickPen.Dispose();
            fillBrush.Dispose();
        }
    }
}
