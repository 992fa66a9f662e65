namespace MatchTrader.Frame.Core.Klines
{
    /// <summary>
    /// 插件参数
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// 插件名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 最小值
        /// </summary>
        public decimal Min { get; set; }
        /// <summary>
        /// 最大值
        /// </summary>
        public decimal Max { get; set; }
        /// <summary>
        /// 默认值
        /// </summary>
        public decimal Default { get; set; }
        /// <summary>
        /// 当前值
        /// </summary>
        public decimal Value { get; set; }
    }
}
