namespace MatchTrader.Frame
{
    /// <summary>
    /// 自绘纵向滚动条
    /// </summary>
    public class DS_VScoreBar : DS_ScoreBar
    {
        public DS_VScoreBar()
            : base(true)
        {
        }
    }
}
