namespace MatchTrader.Frame.Core.Klines.DrawLines
{
    /// <summary>
    /// 下甘氏线：从第一点向下发出的扇形射线
    /// </summary>
    public class DrawDownGannLine : DrawUpGannLine
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DrawDownGannLine() : base(false)
        {
        }
    }
}
