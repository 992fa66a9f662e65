namespace MatchTrader.Frame
{
    /// <summary>
    /// 自绘横向滚动条
    /// </summary>
    public class DS_HScoreBar : DS_ScoreBar
    {
        public DS_HScoreBar()
            : base(false)
        {
        }
    }
}
