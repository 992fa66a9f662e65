/*
 * Hosts the buy and sell order controls in left-side tabs and the trade totals beside them. Load
 * forces handle creation for controls on hidden pages, applies their layouts, prepares the totals
 * grids, and only then subscribes to global flash, relogin and position events. The handlers can
 * fire off the UI thread; each checks the form is still usable, then runs its work through
 * UIHelper.UIMethod. Flash events switch tabs and ask the container to reveal the panel, while
 * relogin and position changes rebuild only the sell control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MatchTrader.Frame.Core;

namespace MatchTrader.Frame
{
    /// <summary>
    /// 交易面板：左边买入/卖出两个页签，右边持仓、成交、委托、资金汇总。
    /// 由 TradeContainerForm 嵌入 panel1（高 270）。
    /// </summary>
    public class BottomForm : FormFrame
    {
        private IContainer components = null;
        private TabControl tabControl_trade;
        private TabPage tabPage_buy;
        private TabPage tabPage_sell;
        private BuySellControl buySellControl_buy;
        private BuySellControl buySellControl_sell;
        private BottomTradeTotalControl bottomTradeTotalControl1;

        /// <summary>
        /// Shared singletons whose events Load subscribes to.
        /// </summary>
        private GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();
        private GlobalEventSingleton globalEventSingleton = GlobalEventSingleton.CreateInstance();

        /// <summary>
        /// 所在的交易容器，用于 ShowTrade
        /// </summary>
        public TradeContainerForm TradeContainerForm { get; set; }

        /// <summary>
        /// 所在的面板
        /// </summary>
        public Panel ParentPanel { get; set; }

        public BottomForm()
        {
            InitializeComponent();
        }

        private void BottomForm_Load(object sender, EventArgs e)
        {
            // Controls on a page that was never shown have no handle, so their Load (which wires
            // the notices) has not run and replies from the network thread would not be
            // marshalled. Showing the sell page once creates it.
            this.tabControl_trade.SelectedTab = this.tabPage_sell;
            // Switching back leaves the buy page as the one first seen.
            this.tabControl_trade.SelectedTab = this.tabPage_buy;

            // TradeType is set in InitializeComponent, before SetUI picks the layout.
            this.buySellControl_buy.SetUI();
            this.buySellControl_sell.SetUI();

            // Likewise the totals' grids on pages not yet shown: a grid whose handle is made after
            // its first binding builds its columns anew and loses the headers that Prepare sets.
            foreach (string grid in new[] { "dataGridView_done", "dataGridView_deputy" })
            {
                // Reading Handle forces the grid to be created; the value itself is unused. Find
                // searches nested controls, and indexing [0] throws if no grid has that name.
                IntPtr handle = this.bottomTradeTotalControl1.Controls.Find(grid, true)[0].Handle;
            }

            this.bottomTradeTotalControl1.Prepare();
            this.bottomTradeTotalControl1.ReSelectTab();

            // Subscriptions come last, so handlers only ever reach controls that SetUI and Prepare
            // have already set up.
            globalEventSingleton.FlashBuyEvent += new FlashBuySellHandler(globalEventSingleton_FlashBuyEvent);
            globalEventSingleton.FlashSellEvent += new FlashBuySellHandler(globalEventSingleton_FlashSellEvent);
            globalEventSingleton.ReloginEvent += new ReloginFinishHandler(globalEventSingleton_ReloginEvent);
            globalSingleton.TradeTotalLoader.PositionLoadSucc += new PositionLoadSuccHandler(TradeTotalLoader_PositionLoadSucc);
        }

        /// <summary>
        /// 闪电买入：切到买入页并选中当前产品，展开交易面板
        /// </summary>
        void globalEventSingleton_FlashBuyEvent()
        {
            // The events come from global singletons and may arrive before the handle exists or
            // after disposal; the handler then does nothing.
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }
            UIHelper.UIMethod(this, new MethodInvoker(() =>
            {
                this.tabControl_trade.SelectedTab = this.tabPage_buy;
                this.buySellControl_buy.FlashBuy();
                ShowTrade();
            }));
        }

        /// <summary>
        /// 闪电卖出：切到卖出页并选中当前产品，展开交易面板；没有持仓或不可交易时提示
        /// </summary>
        void globalEventSingleton_FlashSellEvent()
        {
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }
            UIHelper.UIMethod(this, new MethodInvoker(() =>
            {
                this.tabControl_trade.SelectedTab = this.tabPage_sell;
                // The result is kept so the panel is still shown when selling fails, before the
                // warning appears.
                bool succ = this.buySellControl_sell.FlashSell();
                ShowTrade();
                if (!succ)
                {
                    // FlashSell is false when there is no position in the product or its
                    // TradeStatus is not 1.
                    string typeName = GlobalSingleton.ProductTypeName;
                    Dlg.MsgBox.Show("您没有该" + typeName + "的持仓，或该" + typeName + "暂不可交易，无法卖出！",
                        Dlg.MsgBoxType.Warning, "确定", "");
                }
            }));
        }

        private void ShowTrade()
        {
            // Without a container this does nothing.
            if (this.TradeContainerForm != null)
            {
                this.TradeContainerForm.ShowTrade();
            }
        }

        /// <summary>
        /// 持仓变动：卖出页的产品列表只含持仓产品，重建之
        /// </summary>
        void TradeTotalLoader_PositionLoadSucc()
        {
            ResetSellUI();
        }

        /// <summary>
        /// 重新登录：重建卖出页的产品列表
        /// </summary>
        void globalEventSingleton_ReloginEvent()
        {
            ResetSellUI();
        }

        private void ResetSellUI()
        {
            // Same guard as the flash handlers; the rebuild itself runs through UIMethod.
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }
            UIHelper.UIMethod(this, new MethodInvoker(() =>
            {
                this.buySellControl_sell.SetUI();
            }));
        }

        /// <summary>
        /// Tabs are on the left so the order controls get the panel's whole height; the
        /// titles are drawn one character per line.
        /// </summary>
        private void tabControl_trade_DrawItem(object sender, DrawItemEventArgs e)
        {
            TabPage page = this.tabControl_trade.TabPages[e.Index];
            Rectangle bounds = this.tabControl_trade.GetTabRect(e.Index);
            bool selected = this.tabControl_trade.SelectedIndex == e.Index;

            // The selected tab gets a white background and the others the system control colour.
            using (Brush back = new SolidBrush(selected ? Color.White : SystemColors.Control))
            {
                e.Graphics.FillRectangle(back, bounds);
            }

            // One character per line: "买入" becomes "买\n入".
            string text = string.Join("\n", Array.ConvertAll(page.Text.ToCharArray(), c => c.ToString()));
            // The buy tab is red; any other page, here the sell tab, is blue.
            Color color = page == this.tabPage_buy ? Color.Red : Color.Blue;
            using (Brush fore = new SolidBrush(color))
            using (StringFormat format = new StringFormat())
            {
                // Centred both ways within the tab's rectangle.
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                e.Graphics.DrawString(text, this.tabControl_trade.Font, fore, bounds, format);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. The tab strip is docked left at 415 px with fixed-size, owner-drawn
        /// tabs. The buy control gets TradeType 0 and the sell control 1, and the totals fill the
        /// remaining width. Load is hooked last.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl_trade = new System.Windows.Forms.TabControl();
            this.tabPage_buy = new System.Windows.Forms.TabPage();
            this.tabPage_sell = new System.Windows.Forms.TabPage();
            this.buySellControl_buy = new MatchTrader.Frame.BuySellControl();
            this.buySellControl_sell = new MatchTrader.Frame.BuySellControl();
            this.bottomTradeTotalControl1 = new MatchTrader.Frame.BottomTradeTotalControl();
            this.tabControl_trade.SuspendLayout();
            this.tabPage_buy.SuspendLayout();
            this.tabPage_sell.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl_trade
            // 
            this.tabControl_trade.Alignment = System.Windows.Forms.TabAlignment.Left;
            this.tabControl_trade.Controls.Add(this.tabPage_buy);
            this.tabControl_trade.Controls.Add(this.tabPage_sell);
            this.tabControl_trade.Dock = System.Windows.Forms.DockStyle.Left;
            this.tabControl_trade.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tabControl_trade.ItemSize = new System.Drawing.Size(60, 22);
            this.tabControl_trade.Location = new System.Drawing.Point(0, 0);
            this.tabControl_trade.Multiline = true;
            this.tabControl_trade.Name = "tabControl_trade";
            this.tabControl_trade.SelectedIndex = 0;
            this.tabControl_trade.Size = new System.Drawing.Size(415, 270);
            this.tabControl_trade.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabControl_trade.TabIndex = 0;
            this.tabControl_trade.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.tabControl_trade_DrawItem);
            // 
            // tabPage_buy
            // 
            this.tabPage_buy.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPage_buy.Controls.Add(this.buySellControl_buy);
            this.tabPage_buy.Name = "tabPage_buy";
            this.tabPage_buy.TabIndex = 0;
            this.tabPage_buy.Text = "买入";
            // 
            // tabPage_sell
            // 
            this.tabPage_sell.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPage_sell.Controls.Add(this.buySellControl_sell);
            this.tabPage_sell.Name = "tabPage_sell";
            this.tabPage_sell.TabIndex = 1;
            this.tabPage_sell.Text = "卖出";
            // 
            // buySellControl_buy
            // 
            this.buySellControl_buy.Location = new System.Drawing.Point(0, 0);
            this.buySellControl_buy.Name = "buySellControl_buy";
            this.buySellControl_buy.TabIndex = 0;
            this.buySellControl_buy.TradeType = 0;
            // 
            // buySellControl_sell
            // 
            this.buySellControl_sell.Location = new System.Drawing.Point(0, 0);
            this.buySellControl_sell.Name = "buySellControl_sell";
            this.buySellControl_sell.TabIndex = 0;
            this.buySellControl_sell.TradeType = 1;
            // 
            // bottomTradeTotalControl1
            // 
            this.bottomTradeTotalControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bottomTradeTotalControl1.Location = new System.Drawing.Point(415, 0);
            this.bottomTradeTotalControl1.Name = "bottomTradeTotalControl1";
            this.bottomTradeTotalControl1.Size = new System.Drawing.Size(605, 270);
            this.bottomTradeTotalControl1.TabIndex = 1;
            // 
            // BottomForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            // Dark text of its own: embedded, the form would inherit the main window's WhiteSmoke.
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ClientSize = new System.Drawing.Size(1020, 270);
            // Fill first, then Left: docking runs from the back of the z-order, so the tabs take
            // their width before the totals fill the rest.
            this.Controls.Add(this.bottomTradeTotalControl1);
            this.Controls.Add(this.tabControl_trade);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "BottomForm";
            this.Text = "交易面板";
            this.Load += new System.EventHandler(this.BottomForm_Load);
            this.tabControl_trade.ResumeLayout(false);
            this.tabPage_buy.ResumeLayout(false);
            this.tabPage_sell.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
