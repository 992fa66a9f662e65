using System.Drawing;
namespace MatchTrader.Frame.Core.Klines
{
    /// <summary>
    /// 显示字符串
    /// </summary>
    public class DrawWordModel
    {
        /// <summary>
        /// 显示名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 显示颜色
        /// </summary>
        public Color DrawColor { get; set; }
        /// <summary>
        /// 相关数值
        /// </summary>
        public decimal Value { get; set; }
    }
}
