/*
 * Provides one process-wide event hub. Publishers raise notices about products, detail and order
 * lists, display settings, keyboard and mouse input, quick trades, relogin, network status, funds,
 * quick commands and line drawing. Subscribers attach handlers to the single instance returned by
 * CreateInstance. Each BroadCast_ method checks whether its event has any handlers and, if so,
 * invokes them synchronously on the caller's thread, so all handlers finish before the method
 * returns. BroadCast_NetChange is the only broadcaster that also changes shared state: it updates
 * GlobalSingleton.IsOnLine before notifying anyone.
 */
using System.Collections.Generic;
using MatchServer.Model.Notices;
using System.Windows.Forms;

namespace MatchTrader.Frame.Core
{
    /// <summary>
    /// 事件广播
    /// </summary>
    public class GlobalEventSingleton
    {

        /// <summary>
        /// Created eagerly by the static initializer the first time the type is used, so every
        /// publisher and subscriber shares this one set of events.
        /// </summary>
        private static GlobalEventSingleton instance = new GlobalEventSingleton();

        /// <summary>
        /// The private constructor leaves CreateInstance as the only way to reach the hub, so a
        /// handler can't end up attached to a separate copy that is never raised.
        /// </summary>
        private GlobalEventSingleton() { }

        /// <summary>
        /// Returns the same object on every call; no locking is needed because the field is
        /// assigned once during type initialization.
        /// </summary>
        public static GlobalEventSingleton CreateInstance()
        {
            return instance;
        }

        /// <summary>
        /// 用户通知事件
        /// </summary>
        public event CustomerNoticeEventHandler CustomerNoticeEvent;

        /// <summary>
        /// 商品通知事件
        /// </summary>
        public event ProductNoticeEventHandler ProductNoticeEvent;

        /// <summary>
        /// 明细通知事件
        /// </summary>
        public event ProductDetailNoticeEventHandler ProductDetailNoticeEvent;

        /// <summary>
        /// 委托单通知事件
        /// </summary>
        public event ProductDeputeNoticeEventHandler ProductDeputeNoticeEvent;

        /// <summary>
        /// 触发商品通知事件，暂时不要写其他地方调用
        /// </summary>
        /// <param name="model"></param>
        public void BroadCast_ProductNotice(Dictionary<int, ProductNotice> model)
        {
            // A field-like event stays null until its first handler subscribes, so with no
            // subscribers the broadcast silently does nothing.
            if (ProductNoticeEvent != null)
            {
                // Every handler receives the same dictionary reference, so a change one handler
                // makes to it is visible to the handlers after it and to the caller.
                ProductNoticeEvent(model);
            }
        }
        /// <summary>
        /// 更新挂单列表
        /// </summary>
        /// <param name="model"></param>
        public void BroadCast_ProductDepute(List<int> model)
        {
            // The list of ids is passed by reference to every handler, not copied per handler.
            if (ProductDeputeNoticeEvent != null)
            {
                ProductDeputeNoticeEvent(model);
            }
        }

        /// <summary>
        /// 更新明细列表
        /// </summary>
        /// <param name="model"></param>
        public void BroadCast_ProductDetailNotice(List<int> model)
        {
            // Handlers run in subscription order; an exception thrown by one stops the rest and
            // propagates to the caller of this method.
            if (ProductDetailNoticeEvent != null)
            {
                ProductDetailNoticeEvent(model);
            }
        }

        /// <summary>
        /// 系统配色方案修改事件
        /// </summary>
        public event SysColorChangeHandler SysColorChangeEvent;

        /// <summary>
        /// 分时周期改变事件
        /// </summary>
        public event PeriodChangeHandler PeriodChangeEvent;

        /// <summary>
        /// 添加图表事件
        /// </summary>
        public event AddChartHandler AddChartEvent;

        /// <summary>
        /// 设置数据块数
        /// </summary>
        public event SetSectionNumHandler SetSectionNumEvent;

        /// <summary>
        /// 系统配色方案修改事件
        /// </summary>
        public void BroadCast_SysColorChange()
        {
            // Carries no data, so handlers must read the new colour scheme themselves, for example
            // from GlobalSingleton.
            if (SysColorChangeEvent != null)
            {
                SysColorChangeEvent();
            }
        }
        /// <summary>
        /// 分时周期改变事件
        /// </summary>
        /// <param name="periodIndex"></param>
        public void BroadCast_Period(int periodIndex)
        {
            // The index is forwarded unchecked, and GlobalSingleton.CurrentPeroidIndex is not
            // updated here, so any code that must keep the two in step has to do so itself.
            if (PeriodChangeEvent != null)
            {
                PeriodChangeEvent(periodIndex);
            }
        }
        /// <summary>
        /// 添加图表事件
        /// </summary>
        /// <param name="chartName"></param>
        public void BroadCast_AddChart(string chartName)
        {
            if (AddChartEvent != null)
            {
                AddChartEvent(chartName);
            }
        }
        /// <summary>
        /// 设置数据块数
        /// </summary>
        public void BroadCast_SectionNum(int num)
        {
            // The count is forwarded without validation; zero or negative values reach the
            // handlers unchanged.
            if (SetSectionNumEvent != null)
            {
                SetSectionNumEvent(num);
            }
        }

        /// <summary>
        /// 键盘事件
        /// </summary>
        public event KeyDownHandler KeyDownEvent;

        /// <summary>
        /// 触发键盘事件
        /// </summary>
        public void BroadCast_KeyDown(KeyEventArgs e)
        {
            if (KeyDownEvent != null)
            {
                // All handlers share one KeyEventArgs instance, so a handler that sets Handled or
                // SuppressKeyPress changes what later handlers see.
                KeyDownEvent(e);
            }
        }

        /// <summary>
        /// 商品窗体排版切换
        /// </summary>
        public event ProductFormChangeHandler ProductFormChangeEvent;
        /// <summary>
        /// 商品窗体排版
        /// </summary>
        /// <param name="formType"></param>
        public void BroadCast_ProductFormChange(ProductFormType formType)
        {
            if (ProductFormChangeEvent != null)
            {
                ProductFormChangeEvent(formType);
            }
        }

        /// <summary>
        /// 快速做多事件
        /// </summary>
        public event FlashBuySellHandler FlashBuyEvent;
        /// <summary>
        /// 快速做空事件
        /// </summary>
        public event FlashBuySellHandler FlashSellEvent;
        //快速做多事件
        public void BroadCast_FlashBuy()
        {
            // FlashBuyEvent and FlashSellEvent share a delegate type but are separate events, so a
            // handler attached to one is never called by the other's broadcast.
            if (FlashBuyEvent != null)
            {
                FlashBuyEvent();
            }
        }
        //快速做空事件
        public void BroadCast_FlashSell()
        {
            if (FlashSellEvent != null)
            {
                FlashSellEvent();
            }
        }

        /// <summary>
        /// 重新登录事件
        /// </summary>
        public event ReloginFinishHandler ReloginEvent;
        /// <summary>
        /// 触发重新登录事件
        /// </summary>
        public void BroadCast_ReloginEvent()
        {
            if (ReloginEvent != null)
            {
                ReloginEvent();
            }
        }
        /// <summary>
        /// 网络状态事件
        /// </summary>
        public event NetStatusChangeHandler NetStatusChangeEvent;
        /// <summary>
        /// 触发网络状态事件
        /// </summary>
        public void BroadCast_NetChange(NetCore.NetStatus status,decimal num)
        {
            // Only these three statuses mark the client offline; every other status value,
            // whatever it is, sets IsOnLine to true.
            if (status == NetCore.NetStatus.连接中断 || status == NetCore.NetStatus.服务器故障 || status == NetCore.NetStatus.连接中)
            {
                GlobalSingleton.CreateInstance().IsOnLine = false;
            }
            else
            {
                GlobalSingleton.CreateInstance().IsOnLine = true;
            }
            // The online flag is written before this check, so it changes even with no
            // subscribers, and handlers that read IsOnLine already see the new value.
            if (NetStatusChangeEvent != null)
            {
                NetStatusChangeEvent(status,num);
            }
        }

        /// <summary>
        /// 鼠标滚轮事件
        /// </summary>
        public event MouseWheelHandler MouseWheelEvent;

        /// <summary>
        /// 触发鼠标滚轮事件
        /// </summary>
        /// <param name="e"></param>
        public void BroadCast_MouseWheal(MouseEventArgs e)
        {
            if (MouseWheelEvent != null)
            {
                // The MouseEventArgs instance is shared by all handlers rather than copied per
                // handler.
                MouseWheelEvent(e);
            }
        }
        /// <summary>
        /// 委托清零事件
        /// </summary>
        public event ProductDeputeClearHandler ProductDeputeClearEvent;
        /// <summary>
        /// 触发委托清零事件
        /// </summary>
        public void BroadCast_DeputeClear()
        {
            if (ProductDeputeClearEvent != null)
            {
                // Carries no data; handlers decide for themselves what clearing means for their
                // views.
                ProductDeputeClearEvent();
            }
        }

        /// <summary>
        /// 资金改变事件
        /// </summary>
        public event CustomerMoneyChangeEventHandler CustomerMoneyChangeEvent;

        /// <summary>
        /// 触发资金改变事件
        /// </summary>
        public void BroadCast_MoneyChange()
        {
            if (CustomerMoneyChangeEvent != null)
            {
                CustomerMoneyChangeEvent();
            }
        }

        /// <summary>
        /// 快捷指令事件
        /// </summary>
        public event QuickCommandHandler QuickCommandEvent;

        /// <summary>
        /// 触发快捷指令事件
        /// </summary>
        /// <param name="key"></param>
        public void BroadCast_QuickCommand(QuickKey key)
        {
            if (QuickCommandEvent != null)
            {
                // The QuickKey passed here is the same object that GlobalSingleton.GetQuickKey
                // returned to the caller, if it came from that search.
                QuickCommandEvent(key);
            }
        }

        /// <summary>
        /// 画线事件
        /// </summary>
        public event DrawLineHandler DrawLineEvent;

        /// <summary>
        /// 触发画线事件
        /// </summary>
        /// <param name="drawName"></param>
        public void BroadCast_DrawLine(string drawName)
        {
            if (DrawLineEvent != null)
            {
                // The drawing name is passed through as given; no check is made that it is
                // non-null or refers to a known drawing.
                DrawLineEvent(drawName);
            }
        }
    }



}
