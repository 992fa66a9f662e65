/*
 * Holds one colour for each chart and table element as freely settable properties with no checks.
 * A new instance starts with the scheme the constructor assigns, and callers may overwrite any
 * colour afterwards.
 */
using System.Drawing;

namespace MatchTrader.Frame.Core
{
    /// <summary>
    /// 系统配色；构造函数给出默认方案（深色背景，涨红跌绿）
    /// </summary>
    public class SysSettingColor
    {
        public SysSettingColor()
        {
            BackgroudColor = Color.Black;
            TableHead = Color.Silver;
            TableCellDefault = Color.Silver;
            TableSelectBackground = Color.FromArgb(40, 60, 100);
            GridColor = Color.FromArgb(60, 60, 60);
            SectionBorderColor = Color.FromArgb(120, 0, 0);
            UpKlineColor = Color.Red;
            // The up fill equals the black background, so rising candles read as hollow outlines.
            UpKFillColor = Color.Black;
            DownKLineColor = Color.FromArgb(0, 200, 0);
            // Falling candles use the same green for outline and fill, so they appear solid.
            DownKFillColor = Color.FromArgb(0, 200, 0);
            MinutLineColor = Color.White;
            CrossColor = Color.White;
            CrossTipBgColor = Color.FromArgb(0, 0, 128);
            CrossTipColor = Color.White;
        }

        public Color BackgroudColor { get; set; }
        public Color TableHead { get; set; }
        public Color TableCellDefault { get; set; }
        public Color TableSelectBackground { get; set; }
        public Color GridColor { get; set; }
        public Color SectionBorderColor { get; set; }
        public Color UpKlineColor { get; set; }
        public Color UpKFillColor { get; set; }
        public Color DownKLineColor { get; set; }
        public Color DownKFillColor { get; set; }
        public Color MinutLineColor { get; set; }
        public Color CrossColor { get; set; }
        public Color CrossTipBgColor { get; set; }
        public Color CrossTipColor { get; set; }
    }
}
