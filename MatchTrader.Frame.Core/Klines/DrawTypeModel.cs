using System.Collections.Generic;
using System.Drawing;
namespace MatchTrader.Frame.Core.Klines
{
    /// <summary>
    /// 显示模型
    /// </summary>
    public class DrawTypeModel
    {
        /// <summary>
        /// 显示类型
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 画图颜色
        /// </summary>
        public Color DrawColor { get; set; }
        /// <summary>
        /// 计算后取数据的K
        /// </summary>
        public List<string> KeyCollection { get; set; }
    }
}
