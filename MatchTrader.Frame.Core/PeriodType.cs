/*
 * Chart periods from one minute to one month, valued 0 to 8; Unit shares M1's value 0.
 */
namespace MatchTrader.Frame.Core
{
    /// <summary>
    /// K线周期，值即周期索引（CurrentPeroidIndex）和K线下载的 type 参数
    /// </summary>
    public enum PeriodType
    {
        M1 = 0,
        Unit = M1,
        M5 = 1,
        M15 = 2,
        M30 = 3,
        H1 = 4,
        H4 = 5,
        D = 6,
        W = 7,
        M = 8
    }
}
