/*
 * Maps a draw-type name from a chart's draw models to a drawing class and runs it for one point. A
 * new drawer is created on every call and given the chart. It draws using the previous and current
 * x positions and values, and hands back the clickable regions it produced.
 */
using System.Collections.Generic;
using System.Drawing;
using MatchTrader.Frame.Core.Klines.ChartDraws;
namespace MatchTrader.Frame.Core.Klines
{
    /// <summary>
    /// 按绘制类型名称分发到对应的绘制类
    /// </summary>
    public static class DrawFactory
    {
        /// <summary>
        /// 绘制；未知名称不绘制，返回空的点击区域
        /// </summary>
        public static void Draw(ChartBase chart, string drawTypeName, Graphics g, Color color,
            float x, float lastX, List<string> keyCollection,
            Dictionary<string, DrawValueModel> value,
            Dictionary<string, DrawValueModel> lastValue,
            out List<Region> regions)
        {
            DrawBase drawer = ProduceDraw(drawTypeName);
            if (drawer == null)
            {
                regions = new List<Region>();
                return;
            }
            drawer.Chart = chart;
            // Chart is assigned first so it is already set when the drawer's Draw runs.
            drawer.Draw(g, color, x, lastX, keyCollection, value, lastValue, out regions);
        }

        /// <summary>
        /// 获取绘制类
        /// </summary>
        private static DrawBase ProduceDraw(string name)
        {
            // Names are case-sensitive and must equal the Name strings charts put in
            // DrawTypeModel, such as BrokenLine and DrawVol; "DrawmVol" maps to DrawMVolLine
            // despite the different casing.
            switch (name)
            {
                case "BrokenLine": return new DrawBrokenLine();
                case "DrawStrick": return new DrawStrick();
                case "Circle": return new DrawCircle();
                case "DrawKLine": return new DrawKLine();
                case "DrawMinuteLine": return new DrawMinuteLine();
                case "DrawmVol": return new DrawMVolLine();
                case "DrawVol": return new DrawVolLine();
                default: return null;
            }
        }
    }
}
