/*
 * Shows the trade-by-trade list for the product GlobalSingleton currently points at. Fresh looks
 * the product up in ProductPoolCache, builds every row off-grid, then swaps them into the grid in
 * one Clear and AddRange. Detail notices raised on the network thread go to the handler, which
 * filters by IsActive and the current product id and then runs Fresh on the UI thread through
 * UIHelper.UIMethod. Dispose unsubscribes so the long-lived singleton stops calling the form.
 */
using MatchServer.Model;
using MatchTrader.Frame.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MatchTrader.Frame
{
    /// <summary>
    /// F1：当前品种的分笔成交明细，按到达先后排列，最新的在最下面
    /// </summary>
    public class ProductTicksForm : FormFrame
    {
        GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();
        GlobalEventSingleton globalEventSingleton = GlobalEventSingleton.CreateInstance();

        private Label label_title;
        private DataGridView dataGridView_ticks;

        private Color buyColor = Color.Red;
        private Color sellColor = Color.FromArgb(0, 200, 0);

        public ProductTicksForm()
        {
            this.InitializeComponent();

            // Detail notices arrive on the network thread; only the visible view redraws.
            this.globalEventSingleton.ProductDetailNoticeEvent += new ProductDetailNoticeEventHandler(globalEventSingleton_ProductDetailNoticeEvent);
        }

        /// <summary>
        /// Starts false and nothing here sets it, so notices are ignored until the code showing
        /// this view sets it to true.
        /// </summary>
        public bool IsActive
        {
            get;
            set;
        }

        /// <summary>
        /// Reloads the tick list of GlobalSingleton.CurrentProductId; an unknown id empties the grid.
        /// </summary>
        public override void Fresh()
        {
            bool exists;
            // When the id is unknown or the product is null, the tick list stays empty and the
            // grid ends up cleared.
            ProductModel_out product = globalSingleton.ProductPoolCache.GetProduct(globalSingleton.CurrentProductId, out exists);

            List<TickModel> ticks = new List<TickModel>();
            if (exists && product != null)
            {
                this.label_title.Text = "分笔成交  " + product.Code + "  " + product.Name;
                ticks = product.GetTickList();
            }
            else
            {
                this.label_title.Text = "分笔成交（未选择品种）";
            }

            // All rows are built before the grid is touched, so the grid never shows a half-filled
            // list.
            DataGridViewRow[] rows = new DataGridViewRow[ticks.Count];
            for (int i = 0; i < ticks.Count; i++)
            {
                TickModel tick = ticks[i];
                DataGridViewRow row = new DataGridViewRow();
                // Price is shown with two decimals, so 12.5 becomes "12.50". Type 0 is shown as
                // buy, and any other value is shown as sell.
                row.CreateCells(this.dataGridView_ticks, tick.DateTime, tick.Price.ToString("0.00"), tick.Count, tick.Type == 0 ? "买" : "卖");
                // Cell 3 is the side column, coloured red for buy and green for sell.
                row.Cells[3].Style.ForeColor = tick.Type == 0 ? buyColor : sellColor;
                rows[i] = row;
            }

            this.dataGridView_ticks.SuspendLayout();
            this.dataGridView_ticks.Rows.Clear();
            this.dataGridView_ticks.Rows.AddRange(rows);
            this.dataGridView_ticks.ResumeLayout();
        }

        void globalEventSingleton_ProductDetailNoticeEvent(List<int> model)
        {
            // The list carries the ids of changed products, so a notice that does not include the
            // current product costs no redraw.
            if (!this.IsActive || model == null || !model.Contains(globalSingleton.CurrentProductId))
            {
                return;
            }
            // Without a window handle there is no UI thread to marshal to.
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }
            try
            {
                UIHelper.UIMethod(this, () =>
                {
                    this.Fresh();
                });
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
                // The handle went away between the check and the Invoke.
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A new delegate instance still removes the subscription, because delegates
                // compare equal by target and method.
                this.globalEventSingleton.ProductDetailNoticeEvent -= new ProductDetailNoticeEventHandler(globalEventSingleton_ProductDetailNoticeEvent);
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label_title = new Label();
            this.dataGridView_ticks = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_ticks)).BeginInit();
            this.SuspendLayout();
            // 
            // label_title
            // 
            this.label_title.Dock = DockStyle.Top;
            this.label_title.Font = new Font("宋体", 12F, FontStyle.Bold);
            this.label_title.ForeColor = Color.FromArgb(0xF0, 0xF8, 0x88);
            this.label_title.Height = 30;
            this.label_title.Name = "label_title";
            this.label_title.Padding = new Padding(8, 0, 0, 0);
            this.label_title.Text = "分笔成交";
            this.label_title.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // dataGridView_ticks
            // 
            this.dataGridView_ticks.AllowUserToAddRows = false;
            this.dataGridView_ticks.AllowUserToDeleteRows = false;
            this.dataGridView_ticks.AllowUserToResizeRows = false;
            this.dataGridView_ticks.BackgroundColor = Color.Black;
            this.dataGridView_ticks.BorderStyle = BorderStyle.None;
            this.dataGridView_ticks.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.dataGridView_ticks.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.dataGridView_ticks.ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle()
            {
                BackColor = Color.Black,
                ForeColor = Color.White,
                SelectionBackColor = Color.Black,
                SelectionForeColor = Color.White,
                Alignment = DataGridViewContentAlignment.MiddleRight,
                Font = new Font("宋体", 11F)
            };
            this.dataGridView_ticks.DefaultCellStyle = new DataGridViewCellStyle()
            {
                BackColor = Color.Black,
                ForeColor = Color.Silver,
                SelectionBackColor = Color.FromArgb(40, 60, 100),
                SelectionForeColor = Color.White,
                Alignment = DataGridViewContentAlignment.MiddleRight,
                Font = new Font("Arial", 9.75F, FontStyle.Bold)
            };
            this.dataGridView_ticks.Dock = DockStyle.Fill;
            this.dataGridView_ticks.EnableHeadersVisualStyles = false;
            this.dataGridView_ticks.MultiSelect = false;
            this.dataGridView_ticks.Name = "dataGridView_ticks";
            this.dataGridView_ticks.ReadOnly = true;
            this.dataGridView_ticks.RowHeadersVisible = false;
            this.dataGridView_ticks.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_ticks.StandardTab = true;
            this.dataGridView_ticks.Columns.Add("TickTime", "时间");
            this.dataGridView_ticks.Columns.Add("TickPrice", "价格");
            this.dataGridView_ticks.Columns.Add("TickCount", "数量");
            this.dataGridView_ticks.Columns.Add("TickType", "性质");
            foreach (DataGridViewColumn column in this.dataGridView_ticks.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            // 
            // ProductTicksForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(600, 400);
            this.Controls.Add(this.dataGridView_ticks);
            this.Controls.Add(this.label_title);
            this.Name = "ProductTicksForm";
            this.Text = "分笔成交";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_ticks)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
