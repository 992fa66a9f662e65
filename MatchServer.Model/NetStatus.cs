namespace MatchTrader.NetCore
{
    /// <summary>
    /// 网络状态；英文名是中文名的别名，两种写法都有调用方
    /// </summary>
    public enum NetStatus
    {
        Normal,
        Connected = Normal,
        连接中断,
        DisConnect = 连接中断,
        服务器故障,
        ConnectFail = 服务器故障,
        连接中
    }

    /// <summary>
    /// 管理事件类型（只作为 ManagementEventModel.Type 的类型）
    /// </summary>
    public enum ManagementEventType
    {
    }
}
