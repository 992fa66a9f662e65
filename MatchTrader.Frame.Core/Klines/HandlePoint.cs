namespace MatchTrader.Frame.Core.Klines
{
    /// <summary>
    /// 控制点
    /// </summary>
    public class HandlePoint
    {
        /// <summary>
        /// 数据
        /// </summary>
        public decimal Value { get; set; }
        /// <summary>
        /// UNIX时间
        /// </summary>
        public int time { get; set; }
    }
}
