using System.Drawing;
namespace MatchTrader.Frame.Core.Klines
{
    /// <summary>
    /// 计算出的结果
    /// </summary>
    public class OutResult
    {
        /// <summary>
        /// 结果名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 结果显示名称
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// 结果颜色
        /// </summary>
        public Color Color { get; set; }
    }
}
