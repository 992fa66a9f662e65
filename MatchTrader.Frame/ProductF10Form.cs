/*
 * Shows basic facts about the product selected in GlobalSingleton as a two-column read-only table,
 * plus a link that opens the product's F10 address when it has one. Fresh reads the product from
 * ProductPoolCache and rebuilds every row. The category id is turned into a name by searching the
 * cached categories. Clicking the link passes the stored address to Process.Start, and a message
 * is shown if that throws.
 */
using MatchServer.Model;
using MatchTrader.Frame.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace MatchTrader.Frame
{
    /// <summary>
    /// F10：当前品种的基本资料
    /// </summary>
    public class ProductF10Form : FormFrame
    {
        GlobalSingleton globalSingleton = GlobalSingleton.CreateInstance();

        private Label label_title;
        private LinkLabel linkLabel_f10;
        private DataGridView dataGridView_info;

        /// <summary>
        /// F10 address of the product shown, empty when it has none.
        /// </summary>
        private string f10Url = "";

        public ProductF10Form()
        {
            this.InitializeComponent();
        }

        public bool IsActive
        {
            get;
            set;
        }

        /// <summary>
        /// Shows the facts of GlobalSingleton.CurrentProductId; an unknown id clears the table.
        /// </summary>
        public override void Fresh()
        {
            bool exists;
            ProductModel_out product = globalSingleton.ProductPoolCache.GetProduct(globalSingleton.CurrentProductId, out exists);

            // Rows are cleared before the existence check, so an unknown product leaves an empty
            // table instead of the previous product's facts.
            this.dataGridView_info.Rows.Clear();
            if (!exists || product == null)
            {
                this.label_title.Text = "F10 资料（未选择品种）";
                this.f10Url = "";
                this.linkLabel_f10.Visible = false;
                return;
            }

            this.label_title.Text = "F10 资料  " + product.Code + "  " + product.Name;

            List<string[]> rows = new List<string[]>();
            rows.Add(new string[] { "代码", product.Code });
            rows.Add(new string[] { "名称", product.Name });
            rows.Add(new string[] { "分类", GetCategoryName(product.CategoryId) });
            // Prices use two decimals; for example, 12.5 is shown as 12.50.
            rows.Add(new string[] { "发行价", product.IPOPrice.ToString("0.00") });
            rows.Add(new string[] { "昨收", product.TW_Close.ToString("0.00") });
            rows.Add(new string[] { "开盘价", product.Open.ToString("0.00") });
            rows.Add(new string[] { "最新价", product.Price.ToString("0.00") });
            rows.Add(new string[] { "最高价", product.MaxPrice.ToString("0.00") });
            rows.Add(new string[] { "最低价", product.MinPrice.ToString("0.00") });
            rows.Add(new string[] { "成交量", product.DayAllTrade.ToString() });
            // The amount is rounded half away from zero before it is formatted, so 0.125 becomes
            // 0.13.
            rows.Add(new string[] { "成交金额", Math.Round(product.AllMoney, 2, MidpointRounding.AwayFromZero).ToString("0.00") });
            // The percent format multiplies by 100, so a rate of 0.1 is shown as 10.00%.
            rows.Add(new string[] { "涨停幅度", product.TopRate.ToString("0.00%") });
            rows.Add(new string[] { "跌停幅度", product.BottomRate.ToString("0.00%") });
            rows.Add(new string[] { "流通量", product.HasPostCount.ToString() });
            rows.Add(new string[] { "总量", product.AllCount.ToString() });
            foreach (string[] row in rows)
            {
                // A null value is shown as an empty cell.
                this.dataGridView_info.Rows.Add(row[0], row[1] ?? "");
            }

            this.f10Url = product.F10Url ?? "";
            // The link is shown only when the address has non-blank text.
            this.linkLabel_f10.Visible = this.f10Url.Trim() != "";
        }

        /// <summary>
        /// Name of the category with this id, or the id itself when it is not loaded.
        /// </summary>
        private string GetCategoryName(int categoryId)
        {
            List<ProductCategoryModel_out> categories = globalSingleton.ProductPoolCache.GetAllCategory();
            for (int i = 0; i < categories.Count; i++)
            {
                if (categories[i].Id == categoryId)
                {
                    return categories[i].Name;
                }
            }
            // Falling back to the id keeps the row filled when the category is not in the cache;
            // an unknown id of 7 is shown as 7.
            return categoryId.ToString();
        }

        private void linkLabel_f10_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Any exception from Process.Start, including one for an empty address, is caught
                // and reported in the message box.
                Process.Start(this.f10Url.Trim());
            }
            catch
            {
                MessageBox.Show("无法打开F10资料：" + this.f10Url, "提示");
            }
        }

        private void InitializeComponent()
        {
            this.label_title = new Label();
            this.linkLabel_f10 = new LinkLabel();
            this.dataGridView_info = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_info)).BeginInit();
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
            this.label_title.Text = "F10 资料";
            this.label_title.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // linkLabel_f10
            // 
            this.linkLabel_f10.Dock = DockStyle.Bottom;
            this.linkLabel_f10.Height = 26;
            this.linkLabel_f10.LinkColor = Color.DeepSkyBlue;
            this.linkLabel_f10.Name = "linkLabel_f10";
            this.linkLabel_f10.Padding = new Padding(8, 0, 0, 0);
            this.linkLabel_f10.Text = "查看详细F10资料";
            this.linkLabel_f10.TextAlign = ContentAlignment.MiddleLeft;
            this.linkLabel_f10.Visible = false;
            this.linkLabel_f10.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel_f10_LinkClicked);
            // 
            // dataGridView_info
            // 
            this.dataGridView_info.AllowUserToAddRows = false;
            this.dataGridView_info.AllowUserToDeleteRows = false;
            this.dataGridView_info.AllowUserToResizeRows = false;
            this.dataGridView_info.BackgroundColor = Color.Black;
            this.dataGridView_info.BorderStyle = BorderStyle.None;
            this.dataGridView_info.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.dataGridView_info.ColumnHeadersVisible = false;
            this.dataGridView_info.DefaultCellStyle = new DataGridViewCellStyle()
            {
                BackColor = Color.Black,
                ForeColor = Color.Silver,
                SelectionBackColor = Color.Black,
                SelectionForeColor = Color.Silver,
                Font = new Font("宋体", 11F)
            };
            this.dataGridView_info.Dock = DockStyle.Fill;
            this.dataGridView_info.MultiSelect = false;
            this.dataGridView_info.Name = "dataGridView_info";
            this.dataGridView_info.ReadOnly = true;
            this.dataGridView_info.RowHeadersVisible = false;
            this.dataGridView_info.RowTemplate.Height = 24;
            this.dataGridView_info.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_info.StandardTab = true;
            this.dataGridView_info.Columns.Add("ItemName", "项目");
            this.dataGridView_info.Columns.Add("ItemValue", "内容");
            this.dataGridView_info.Columns[0].Width = 120;
            this.dataGridView_info.Columns[0].DefaultCellStyle.ForeColor = Color.FromArgb(0xF0, 0xF8, 0x88);
            this.dataGridView_info.Columns[0].DefaultCellStyle.SelectionForeColor = Color.FromArgb(0xF0, 0xF8, 0x88);
            this.dataGridView_info.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            foreach (DataGridViewColumn column in this.dataGridView_info.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            // 
            // ProductF10Form
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(600, 400);
            this.Controls.Add(this.dataGridView_info);
            this.Controls.Add(this.linkLabel_f10);
            this.Controls.Add(this.label_title);
            this.Name = "ProductF10Form";
            this.Text = "F10";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_info)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
