/*
 * Declares the callback signatures the client uses to pass events between its parts: news and
 * notice loads, bank-signing and money loads, connection, heartbeat and network status, keyboard
 * and mouse input, and colour or view changes. It also declares one enum, the set of views on the
 * product page. Two of those values change a panel without switching the view. The generic
 * FuncResultHandler<T> and FuncErrorHandler are the pair a remote call raises on success or
 * failure; TradeTotalLoader subscribes to them for each of its loads. Most handlers carry only the
 * data their event needs, and several carry none.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using System.Windows.Forms;
using MatchServer.Model.Notices;
using MatchServer.Model;
using MatchTrader.NetCore;
using Galnelix.Framework.Communication;
using Galnelix.Framework.WinFormMVC;

namespace MatchTrader.Frame.Core
{
    //新闻列表加载完成回调
    public delegate void NewsListLoadFinishEventHandler(PageResultModel_out<NewsModel_out> newsList);
    //最大新闻ID之前若干条新闻加载完成回调
    public delegate void NewsListLoadByMaxFinishEventHandler(List<NewsModel_out> newsList);
    //用户提示信息回调
    public delegate void CustomerNoticeEventHandler(CustomerNotice model);
    //产品自选提示信息回调
    public delegate void ProductDeputeNoticeEventHandler(List<int> model);
    //产品提示信息回调
    public delegate void ProductNoticeEventHandler(Dictionary<int, ProductNotice> model);
    //产品行情提示信息回调
    public delegate void ProductDetailNoticeEventHandler(List<int> model);
    //银行签约加载成功回调
    public delegate void LoadBankSignSuccHandler(BankSignInfoModel_out model);
    //加载银行签约成功回调
    public delegate void LoadBankSignDetailSuccHandler(BankSignInfoDetailModel_out model);
    //刷新按钮颜色
    public delegate void FlashBuySellHandler();

    //产品详情页面的表单视图类型
    public enum ProductFormType
    {
        /// <summary>
        /// 产品列表
        /// </summary>
        ProductList,
        /// <summary>
        /// 分时图
        /// </summary>
        ProductMinuteChart,
        /// <summary>
        /// K线图
        /// </summary>
        ProductKChart,
        /// <summary>
        /// F10图
        /// </summary>
        F10Form,
        /// <summary>
        /// 买卖面板（不切换视图）
        /// </summary>
        BuySellForm,
        /// <summary>
        /// 价格面板（不切换视图）
        /// </summary>
        PriceControl
    }
    //产品页面变化
    public delegate void ProductFormChangeHandler(ProductFormType formType);
    //出入金信息加载成功
    public delegate void MoneyInfoLoadSuccHandler();
    //账户资金修改
    public delegate void CustomerMoneyChangeEventHandler();
    //清理自选提示信息
    public delegate void ProductDeputeClearHandler();
    //社区通知用户重新登录
    public delegate void ReLoginOtherPlaceHandler(string IP);
    /// <summary>
    /// Takes no arguments, unlike ReLoginOtherPlaceHandler above, which carries the other IP. A
    /// subscriber learns only that the relogin finished and must read any state it needs from
    /// elsewhere.
    /// </summary>
    public delegate void ReloginFinishHandler();


    //品种价格标签点击事件
    public delegate void PriceLabelClickHandler(decimal price);

    //连接失败
    public delegate void ConnectFailHandler();
    //连接成功
    public delegate void ConnectSuccHandler();
    //接收数据
    public delegate void DataReceive(ReceiveData data);
    //下载完成
    public delegate void DownloadComplateHandler(int productId);
    //表单加载完成
    public delegate void FormLoadedHandler();
    //接口调用出错回调
    public delegate void FuncErrorHandler(ErrorModel_out error);
    //接口调用结果回调
    public delegate void FuncResultHandler<T>(T result);
    //收到心跳
    public delegate void HeartBeartRecvHandler();
    //心跳停止
    public delegate void HeartStopHandler();
    //键盘按下
    public delegate void KeyDonwHandler(KeyEventArgs e);
    //键盘按下
    public delegate void KeyDownHandler(KeyEventArgs e);
    //鼠标滚轮
    public delegate void MouseWheelHandler(MouseEventArgs e);
    //网络接收数据
    public delegate void NetReceiveHandler(Socket skt, ReceiveData data, decimal speed);
    //网络状态变化
    public delegate void NetStatusChangeHandler(NetStatus status, decimal num);
    //提示信息
    public delegate void NoticeHandler(string msg);
    //快捷命令
    public delegate void QuickCommandHandler(QuickKey key);
    //发送失败
    public delegate void SendFailHandler();
    //服务停止
    public delegate void ServiceStopHandler();
    //系统颜色变化
    public delegate void SysColorChangeHandler();
    //传输速度
    public delegate void TransferSpeedHandler(decimal speed);
}
