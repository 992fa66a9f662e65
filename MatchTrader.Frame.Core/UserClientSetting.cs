namespace MatchTrader.Frame.Core
{
    /// <summary>
    /// 客户端个人配置实体类
    /// </summary>
    public class UserClientSetting
    {
        /// <summary>
        /// 无参构造函数
        /// </summary>
        public UserClientSetting()
        {
            // Fraction of the remaining height given to the top pane: 0.65 of 400 px leaves 260 px
            // on top and 140 px below.
            TradeContainerSplitTopRate = 0.65M;
            IsTradeContainerSplit = true;
        }
        /// <summary>
        /// 是否交易容器分区
        /// </summary>
        public bool IsTradeContainerSplit { get; set; }
        /// <summary>
        /// 交易容器上分区高度占剩余可用高度的比例
        /// </summary>
        public decimal TradeContainerSplitTopRate { get; set; }
    }
}
