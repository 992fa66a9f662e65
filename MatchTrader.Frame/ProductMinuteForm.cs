/*
 * Draws an intraday minute chart as two Section objects stacked over one shared
 * KlineSafeCollection: a price section at about 70% of the height and a volume section below it.
 * Fresh reloads when the current product or the calendar day changes. It clears the bars at once,
 * then a background thread fetches today's minutes and tw and applies them only if that product is
 * still the loaded one. Product notices merge live into the shared bars and trigger a recompute
 * from the last bar. Each recompute runs ComputeData on both sections, then fits the whole session
 * to the width, then runs ComputeDraw.
 */
using MatchServer.Model;
using MatchServer.Model.Notices;
using MatchTrader.Frame.Core;
using MatchTrader.Frame.Core.Klines;
using MatchTrader.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace MatchTrader.Frame
{
    /// <summary>
    /// 分时图视图：分时线主图和成交量副图，一天的分时K线整天铺满
    /// </summary>
    public class ProductMinuteForm : FormFrame
    {
        /// <summary>
        /// 左右价格标签宽度
        /// </summary>
        const int LabelWidth = 50;

        /// <summary>
        /// Event handlers are attached to this singleton in the constructor and detached in
        /// Dispose.
        /// </summary>
        GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();
        GlobalEventSingleton globalEventSingleton = GlobalEventSingleton.CreateInstance();

        /// <summary>
        /// Both sections are given this same collection in NewSection, so Set and ComputePrice on
        /// it feed the price and volume charts together.
        /// </summary>
        KlineSafeCollection klines = new KlineSafeCollection();
        Section mainSection;
        Section volSection;

        /// <summary>
        /// 已载入（或正在载入）的品种和交易日
        /// </summary>
        int loadedProductId = -1;
        /// <summary>
        /// Compared with DateTime.Today in Fresh, so a form left open past midnight reloads for the
        /// new day.
        /// </summary>
        DateTime loadedDay;

        /// <summary>
        /// -1 marks the pointer as off the form; OnPaint tests ClientRectangle.Contains, which is
        /// false for (-1, -1).
        /// </summary>
        int mouseX = -1;
        int mouseY = -1;

        public ProductMinuteForm()
        {
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(600, 400);
            this.Name = "ProductMinuteForm";
            this.Text = "分时图";
            this.DoubleBuffered = true;
            this.ResizeRedraw = true;

            // The sections must exist before LayoutSections runs.
            this.mainSection = this.NewSection(true, "Minute");
            this.volSection = this.NewSection(false, "MVol");
            this.LayoutSections();

            // 行情在隐藏时也并入分时
            this.globalEventSingleton.ProductNoticeEvent += globalEventSingleton_ProductNoticeEvent;
            this.globalEventSingleton.SysColorChangeEvent += globalEventSingleton_SysColorChangeEvent;
        }

        public bool IsActive
        {
            get;
            set;
        }

        private Section NewSection(bool isMain, string chartName)
        {
            // LabelWidth is passed twice, matching the two LabelWidth amounts LayoutSections
            // subtracts from the client width.
            Section s = new Section(1, 1, LabelWidth, 0, 0, 0, 20, isMain ? 20 : 0, LabelWidth);
            s.IsMain = isMain;
            s.IsMinitue = true;
            s.KlineSafeCollection = this.klines;
            s.AddChart(chartName);
            return s;
        }

        /// <summary>
        /// 品种或日期变了就在后台重新载入当天的分时和昨收
        /// </summary>
        public override void Fresh()
        {
            int productId = this.globalSingleton.CurrentProductId;
            if (productId != this.loadedProductId || DateTime.Today != this.loadedDay)
            {
                // Reloads only on a change of product or day, so repeated Fresh calls for the same
                // product only repaint.
                this.LoadBars(productId);
            }
            this.Invalidate();
        }

        private void LoadBars(int productId)
        {
            bool exists;
            ProductModel_out product = this.globalSingleton.ProductPoolCache.GetProduct(productId, out exists);
            // The product and day are recorded before the thread starts, so a second Fresh for the
            // same product does not start another load, and the callback can detect that it was
            // superseded.
            this.loadedProductId = productId;
            this.loadedDay = DateTime.Today;
            this.mainSection.Product = product;
            this.volSection.Product = product;
            this.mainSection.Tw_close = 0;
            this.volSection.Tw_close = 0;
            // Old bars are cleared at once, so the new product never shows the previous one's
            // line; with no bars, SetTradeTime falls back to 9:30–15:00.
            this.klines.Set(new List<KLineModel>());
            this.Compute(0);

            Thread thread = new Thread(() =>
            {
                List<KLineModel> list;
                decimal tw = 0;
                new KLineProcesser().LoadMinute(productId, Util.ToUnixTimp(DateTime.Now), out list, ref tw);
                UIHelper.UIMethod(this, () =>
                {
                    // Drops a stale result. For example, if loading product A is still running
                    // when Fresh switches to B, loadedProductId is B and A's data is discarded.
                    if (productId == this.loadedProductId)
                    {
                        this.mainSection.Tw_close = tw;
                        this.volSection.Tw_close = tw;
                        this.klines.Set(list);
                        this.Compute(0);
                    }
                });
            });
            // A background thread does not keep the process alive if the app exits mid-load.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 从第 start 根起重算；交易时段取当天第一根到最后一根K线，整段铺满宽度。
        /// 没有品种时不算（主图的刻度以昨收或发行价为中心）
        /// </summary>
        private void Compute(int start)
        {
            // OnPaint also returns early without a product, so skipping the computation here is
            // never visible.
            if (this.mainSection.Product == null)
            {
                return;
            }
            this.mainSection.ComputeData(start);
            this.volSection.ComputeData(start);
            // Runs between ComputeData and ComputeDraw, so the drawing uses widths derived from
            // mainSection.KLineCollection.
            this.SetTradeTime();
            this.mainSection.ComputeDraw();
            this.volSection.ComputeDraw();
            this.Invalidate();
        }

        /// <summary>
        /// 没有K线时用 9:30-15:00
        /// </summary>
        private void SetTradeTime()
        {
            List<KLineModel> bars = this.mainSection.KLineCollection;
            TradeDayModel day = new TradeDayModel { StartTime = DateTime.Today.AddHours(9.5), EndTime = DateTime.Today.AddHours(15) };
            if (bars.Count > 0)
            {
                day.StartTime = Util.UnixToTime(bars[0].time);
                // One minute is added so the last bar gets its own slot. For example, bars from
                // 9:30 to 11:29 give an end of 11:30, which is 120 minutes. The span includes any
                // gap between the first and last bar.
                day.EndTime = Util.UnixToTime(bars[bars.Count - 1].time).AddMinutes(1);
            }
            // The floor of 1 avoids dividing by zero when StartTime equals EndTime.
            int minutes = Math.Max(1, (int)(day.EndTime - day.StartTime).TotalMinutes);
            foreach (Section s in new Section[] { this.mainSection, this.volSection })
            {
                s.SetTradeTimeList(new List<TradeDayModel> { day });
                s.SelectTime = Util.ToUnixTimp(DateTime.Today);
                // Spreads the session across the full width. For example, a width of 500 over the
                // default 330 minutes gives about 1.52 pixels per minute.
                s.AllKWidth = (float)s.Width / minutes;
                // At least minutes + 1, or the bar count if that is larger.
                s.ShowKNum = Math.Max(minutes + 1, bars.Count);
            }
        }

        /// <summary>
        /// 分时线占约七成高度，成交量占其余
        /// </summary>
        private void LayoutSections()
        {
            // At the default 600×400 client size, the width is 600 − 100 = 500, the price section
            // is 280 high, and the volume section starts at 280 and is 120 high; sizes below 200
            // are clamped to 200.
            int width = Math.Max(this.ClientSize.Width, 200) - LabelWidth * 2;
            int height = Math.Max(this.ClientSize.Height, 200);
            this.mainSection.Width = width;
            this.mainSection.Height = height * 7 / 10;
            this.volSection.Width = width;
            this.volSection.Top = (int)this.mainSection.Height;
            // The volume height is taken as the remainder, so the truncation from height * 7 / 10
            // leaves no gap at the bottom.
            this.volSection.Height = height - this.mainSection.Height;
            this.Compute(0);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The null check is needed because setting ClientSize in the constructor raises
            // OnResize before the sections exist.
            if (this.mainSection != null)
            {
                this.LayoutSections();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(this.globalSingleton.SysSettingColor.BackgroudColor);
            if (this.mainSection.Product == null)
            {
                return;
            }
            // 鼠标不在图上时，图例显示最后一根K线（时段外的位置找不到K线，取最后一根）
            bool isCross = this.ClientRectangle.Contains(this.mouseX, this.mouseY);
            int x = isCross ? this.mouseX : this.ClientSize.Width;
            foreach (Section s in new Section[] { this.mainSection, this.volSection })
            {
                s.DrawBorder(g);
                s.Draw(g);
                s.DrawCross(g, x, this.mouseY, isCross);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            this.mouseX = e.X;
            this.mouseY = e.Y;
            // Each move triggers a repaint so the crosshair follows the pointer.
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Resetting to -1 puts the point outside ClientRectangle, so the next paint shows the
            // last-bar legend with no crosshair.
            this.mouseX = -1;
            this.mouseY = -1;
            this.Invalidate();
        }

        /// <summary>
        /// 成交并入最后一分钟（或新的一分钟），从原最后一根起增量重算
        /// </summary>
        void globalEventSingleton_ProductNoticeEvent(Dictionary<int, ProductNotice> model)
        {
            ProductNotice notice;
            // Reads the loaded product once; notices for any other product are ignored.
            int productId = this.loadedProductId;
            if (!model.TryGetValue(productId, out notice) || notice == null || notice.PL == null)
            {
                return;
            }
            // Captured before ComputePrice changes the bars: it is the index of the current last
            // bar, so recomputing covers both that bar and any new one. For example, 120 bars give
            // start 119, and an empty collection gives 0.
            int start = Math.Max(0, this.mainSection.KLineCollection.Count - 1);
            // Merges into the shared collection whether or not the form is visible, so the chart
            // is current when it is next shown.
            this.klines.ComputePrice(productId, notice.PL, (int)PeriodType.Unit);
            UIHelper.UIMethod(this, () => this.Compute(start));
        }

        void globalEventSingleton_SysColorChangeEvent()
        {
            UIHelper.UIMethod(this, () => this.Invalidate());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches the handlers so the singletons no longer reference this form after
                // disposal.
                this.globalEventSingleton.ProductNoticeEvent -= globalEventSingleton_ProductNoticeEvent;
                this.globalEventSingleton.SysColorChangeEvent -= globalEventSingleton_SysColorChangeEvent;
            }
            base.Dispose(disposing);
        }
    }
}
