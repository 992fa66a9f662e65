using System.Windows.Forms;
using Galnelix.Framework.WinFormMVC;

namespace MatchTrader.Frame.Core.Klines
{
    /// <summary>
    /// 添加图表的三种结果
    /// </summary>
    public enum AddChartResult
    {
        /// <summary>
        /// 已存在
        /// </summary>
        AlreadyExist,
        /// <summary>
        /// 足够
        /// </summary>
        Enough,
        /// <summary>
        /// 添加成功
        /// </summary>
        Success
    }
}
