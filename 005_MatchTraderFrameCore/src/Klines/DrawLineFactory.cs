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
                default: return null;
            }
        }
    }
}
