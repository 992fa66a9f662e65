using System.Windows.Forms;
using Galnelix.Framework.Communication;

namespace MatchTrader.Frame.Core
{
    /// <summary>
    /// 绘制图形
    /// </summary>
    public delegate void DrawLineHandler(string drawName);
    /// <summary>
    /// 添加技术指标线（默认为MA参数线）
    /// </summary>
    /// <param name="chartName"></param>
    public delegate void AddChartHandler(string chartName);
    /// <summary>
    /// 商品周期发生改变
    /// </summary>
    /// <param name="periodIndex"></param>
    public delegate void PeriodChangeHandler(int periodIndex);
    /// <summary>
    /// k线类型：0:k线,1:竹线，2：线性
    /// </summary>
    public enum KLineType
    {
        /// <summary>
        /// Order gives values 0, 1 and 2, matching the summary; reordering would change the stored
        /// values.
        /// </summary>
        KType,
        Bamboo,
        Line
    }

    /// <summary>
    /// 上section的数量
    /// </summary>
    /// <param name="num"></param>
    public delegate void SetSectionNumHandler(int num);
}
