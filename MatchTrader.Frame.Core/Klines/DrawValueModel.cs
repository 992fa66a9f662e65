namespace MatchTrader.Frame.Core.Klines
{
    /// <summary>
    /// 画图纪录值
    /// </summary>
    public class DrawValueModel
    {
        /// <summary>
        /// 值
        /// </summary>
        public decimal Value { get; set; }
        /// <summary>
        /// Y坐标
        /// </summary>
        public decimal Y { get; set; }
    }
}
