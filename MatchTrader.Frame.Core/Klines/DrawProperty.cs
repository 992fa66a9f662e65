using System.Drawing;
namespace MatchTrader.Frame.Core.Klines
{
    /// <summary>
    /// 绘图属性
    /// </summary>
    public class DrawProperty
    {
        /// <summary>
        /// 线条颜色
        /// </summary>
        public Color LineColor { get; set; }
        /// <summary>
        /// 是否显示更多
        /// </summary>
        public bool IsShowLong { get; set; }
        /// <summary>
        /// 画线点友好文本
        /// </summary>
        public string Note { get; set; }
    }
}
