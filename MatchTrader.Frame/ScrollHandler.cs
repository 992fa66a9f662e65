namespace MatchTrader.Frame
{
    /// <summary>
    /// 自绘滚动条的值改变回调，value 为新值
    /// </summary>
    public delegate void ScrollHandler(int value);
}
