/*
 * Creates a new drawing-tool object for each call from a tool name. The names must match the
 * spelling here exactly, since comparison is case-sensitive. Any other name returns null, and so
 * does a null name, which falls to the default case instead of throwing, so callers must check the
 * result.
 */
namespace MatchTrader.Frame.Core.Klines
{
    /// <summary>
    /// 画线工具工厂
    /// </summary>
    public static class DrawLineFactory
    {
        /// <summary>
        /// 按名称生成画线工具，未知名称返回null
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static DrawLineBase ProduceDrawLine(string name)
        {
            switch (name)
            {
                case "Vertically": return new DrawLines.DrawVertically();
                case "Trendline": return new DrawLines.DrawTrendline();
                case "ChannelLine": return new DrawLines.DrawChannelLine();
                case "UpGannLine": return new DrawLines.DrawUpGannLine();
                case "DownGannLine": return new DrawLines.DrawDownGannLine();
                case "GoldDivisioLine": return new DrawLines.DrawGoldDivisioLine();
                case "GoldDivisioArcs": return new DrawLines.DrawGoldDivisioArcs();
                case "FibonacciLine": return new DrawLines.DrawFibonacciLine();
                case "LinearRegression": return new DrawLines.DrawLinearRegression();
                case "Label": return new DrawLines.DrawLabel();
                default: return null;
            }
        }
    }
}
