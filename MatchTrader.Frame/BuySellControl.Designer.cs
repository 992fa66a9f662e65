namespace MatchTrader.Frame
{
    partial class BuySellControl
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.button_trade = new System.Windows.Forms.Button();
            this.button_reset = new System.Windows.Forms.Button();
            this.numericUpDown_count = new System.Windows.Forms.NumericUpDown();
            this.label_tradeCount = new System.Windows.Forms.Label();
            this.numericUpDown_price = new System.Windows.Forms.NumericUpDown();
            this.label_tradePrice = new System.Windows.Forms.Label();
            this.comboBox_name = new System.Windows.Forms.ComboBox();
            this.label_name = new System.Windows.Forms.Label();
            this.comboBox_code = new System.Windows.Forms.ComboBox();
            this.label_code = new System.Windows.Forms.Label();
            this.label_title = new System.Windows.Forms.Label();
            this.contextMenuStrip_priceLock = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.no_PriceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.first_PriceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.second_PriceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.third_PriceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fourth_PriceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fifth_PriceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stop_PriceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip_countLock = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.no_CountToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.all_CountToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.half_CountToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oneThird_CountToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oneFourth_CountToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oneFifth_CountToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oneSixth_CountToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.label_canCount = new System.Windows.Forms.Label();
            this.threePriceControl1 = new MatchTrader.Frame.BottomThreePriceControl();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label_canUseMoney = new System.Windows.Forms.Label();
            this.label_marketValue = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_count)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_price)).BeginInit();
            this.contextMenuStrip_priceLock.SuspendLayout();
            this.contextMenuStrip_countLock.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_trade
            // 
            this.button_trade.ForeColor = System.Drawing.Color.Black;
            this.button_trade.Location = new System.Drawing.Point(89, 182);
            this.button_trade.Name = "button_trade";
            this.button_trade.Size = new System.Drawing.Size(75, 23);
            this.button_trade.TabIndex = 34;
            this.button_trade.Text = "买入";
            this.button_trade.UseVisualStyleBackColor = true;
            this.button_trade.Click += new System.EventHandler(this.button_trade_Click);
            // 
            // button_reset
            // 
            this.button_reset.ForeColor = System.Drawing.Color.Black;
            this.button_reset.Location = new System.Drawing.Point(4, 182);
            this.button_reset.Name = "button_reset";
            this.button_reset.Size = new System.Drawing.Size(75, 23);
            this.button_reset.TabIndex = 33;
            this.button_reset.Text = "重填";
            this.button_reset.UseVisualStyleBackColor = true;
            this.button_reset.Click += new System.EventHandler(this.button_reset_Click);
            // 
            // numericUpDown_count
            // 
            this.numericUpDown_count.Location = new System.Drawing.Point(59, 145);
            this.numericUpDown_count.Maximum = new decimal(new int[] {
            -1486618624,
            232830643,
            0,
            0});
            this.numericUpDown_count.Name = "numericUpDown_count";
            this.numericUpDown_count.Size = new System.Drawing.Size(105, 21);
            this.numericUpDown_count.TabIndex = 32;
            this.numericUpDown_count.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_count.ValueChanged += new System.EventHandler(this.numericUpDown_count_ValueChanged);
            this.numericUpDown_count.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDown_count_KeyDown);
            this.numericUpDown_count.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericUpDown_count_KeyPress);
            // 
            // label_tradeCount
            // 
            this.label_tradeCount.AutoSize = true;
            this.label_tradeCount.ForeColor = System.Drawing.Color.Red;
            this.label_tradeCount.Location = new System.Drawing.Point(-1, 149);
            this.label_tradeCount.Name = "label_tradeCount";
            this.label_tradeCount.Size = new System.Drawing.Size(53, 12);
            this.label_tradeCount.TabIndex = 31;
            this.label_tradeCount.Text = "买入数量";
            // 
            // numericUpDown_price
            // 
            this.numericUpDown_price.DecimalPlaces = 2;
            this.numericUpDown_price.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDown_price.Location = new System.Drawing.Point(59, 91);
            this.numericUpDown_price.Maximum = new decimal(new int[] {
            -727379968,
            232,
            0,
            0});
            this.numericUpDown_price.Name = "numericUpDown_price";
            this.numericUpDown_price.Size = new System.Drawing.Size(105, 21);
            this.numericUpDown_price.TabIndex = 30;
            this.numericUpDown_price.ValueChanged += new System.EventHandler(this.numericUpDown_price_ValueChanged);
            this.numericUpDown_price.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDown_price_KeyDown);
            this.numericUpDown_price.Validated += new System.EventHandler(this.numericUpDown_price_Validated);
            // 
            // label_tradePrice
            // 
            this.label_tradePrice.AutoSize = true;
            this.label_tradePrice.ForeColor = System.Drawing.Color.Red;
            this.label_tradePrice.Location = new System.Drawing.Point(-1, 93);
            this.label_tradePrice.Name = "label_tradePrice";
            this.label_tradePrice.Size = new System.Drawing.Size(53, 12);
            this.label_tradePrice.TabIndex = 29;
            this.label_tradePrice.Text = "买入价格";
            // 
            // comboBox_name
            // 
            this.comboBox_name.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboBox_name.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBox_name.FormattingEnabled = true;
            this.comboBox_name.Location = new System.Drawing.Point(59, 61);
            this.comboBox_name.Name = "comboBox_name";
            this.comboBox_name.Size = new System.Drawing.Size(106, 20);
            this.comboBox_name.TabIndex = 28;
            this.comboBox_name.SelectedIndexChanged += new System.EventHandler(this.comboBox_name_SelectedIndexChanged);
            this.comboBox_name.Validated += new System.EventHandler(this.comboBox_name_Validated);
            // 
            // label_name
            // 
            this.label_name.AutoSize = true;
            this.label_name.ForeColor = System.Drawing.Color.Red;
            this.label_name.Location = new System.Drawing.Point(-1, 65);
            this.label_name.Name = "label_name";
            this.label_name.Size = new System.Drawing.Size(29, 12);
            this.label_name.TabIndex = 27;
            this.label_name.Text = "名称";
            // 
            // comboBox_code
            // 
            this.comboBox_code.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboBox_code.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBox_code.FormattingEnabled = true;
            this.comboBox_code.Location = new System.Drawing.Point(59, 35);
            this.comboBox_code.Name = "comboBox_code";
            this.comboBox_code.Size = new System.Drawing.Size(106, 20);
            this.comboBox_code.TabIndex = 26;
            this.comboBox_code.SelectedIndexChanged += new System.EventHandler(this.comboBox_code_SelectedIndexChanged);
            this.comboBox_code.Validated += new System.EventHandler(this.comboBox_code_Validated);
            // 
            // label_code
            // 
            this.label_code.AutoSize = true;
            this.label_code.ForeColor = System.Drawing.Color.Red;
            this.label_code.Location = new System.Drawing.Point(-1, 39);
            this.label_code.Name = "label_code";
            this.label_code.Size = new System.Drawing.Size(29, 12);
            this.label_code.TabIndex = 25;
            this.label_code.Text = "代码";
            // 
            // label_title
            // 
            this.label_title.AutoSize = true;
            this.label_title.Font = new System.Drawing.Font("宋体", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_title.ForeColor = System.Drawing.Color.Red;
            this.label_title.Location = new System.Drawing.Point(0, 2);
            this.label_title.Name = "label_title";
            this.label_title.Size = new System.Drawing.Size(49, 20);
            this.label_title.TabIndex = 24;
            this.label_title.Text = "买入";
            // 
            // contextMenuStrip_priceLock
            // 
            this.contextMenuStrip_priceLock.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.no_PriceToolStripMenuItem,
            this.first_PriceToolStripMenuItem,
            this.second_PriceToolStripMenuItem,
            this.third_PriceToolStripMenuItem,
            this.fourth_PriceToolStripMenuItem,
            this.fifth_PriceToolStripMenuItem,
            this.stop_PriceToolStripMenuItem});
            this.contextMenuStrip_priceLock.Name = "contextMenuStrip_priceLock";
            this.contextMenuStrip_priceLock.Size = new System.Drawing.Size(137, 158);
            // 
            // no_PriceToolStripMenuItem
            // 
            this.no_PriceToolStripMenuItem.Checked = true;
            this.no_PriceToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.no_PriceToolStripMenuItem.Name = "no_PriceToolStripMenuItem";
            this.no_PriceToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.no_PriceToolStripMenuItem.Text = "不锁定";
            // 
            // first_PriceToolStripMenuItem
            // 
            this.first_PriceToolStripMenuItem.Name = "first_PriceToolStripMenuItem";
            this.first_PriceToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.first_PriceToolStripMenuItem.Text = "锁定买一价";
            // 
            // second_PriceToolStripMenuItem
            // 
            this.second_PriceToolStripMenuItem.Name = "second_PriceToolStripMenuItem";
            this.second_PriceToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.second_PriceToolStripMenuItem.Text = "锁定买二价";
            // 
            // third_PriceToolStripMenuItem
            // 
            this.third_PriceToolStripMenuItem.Name = "third_PriceToolStripMenuItem";
            this.third_PriceToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.third_PriceToolStripMenuItem.Text = "锁定买三价";
            // 
            // fourth_PriceToolStripMenuItem
            // 
            this.fourth_PriceToolStripMenuItem.Name = "fourth_PriceToolStripMenuItem";
            this.fourth_PriceToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.fourth_PriceToolStripMenuItem.Text = "锁定买四价";
            // 
            // fifth_PriceToolStripMenuItem
            // 
            this.fifth_PriceToolStripMenuItem.Name = "fifth_PriceToolStripMenuItem";
            this.fifth_PriceToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.fifth_PriceToolStripMenuItem.Text = "锁定买五价";
            // 
            // stop_PriceToolStripMenuItem
            // 
            this.stop_PriceToolStripMenuItem.Name = "stop_PriceToolStripMenuItem";
            this.stop_PriceToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.stop_PriceToolStripMenuItem.Text = "锁定涨停价";
            // 
            // contextMenuStrip_countLock
            // 
            this.contextMenuStrip_countLock.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.no_CountToolStripMenuItem,
            this.all_CountToolStripMenuItem,
            this.half_CountToolStripMenuItem,
            this.oneThird_CountToolStripMenuItem,
            this.oneFourth_CountToolStripMenuItem,
            this.oneFifth_CountToolStripMenuItem,
            this.oneSixth_CountToolStripMenuItem});
            this.contextMenuStrip_countLock.Name = "contextMenuStrip_priceLock";
            this.contextMenuStrip_countLock.Size = new System.Drawing.Size(145, 158);
            // 
            // no_CountToolStripMenuItem
            // 
            this.no_CountToolStripMenuItem.Checked = true;
            this.no_CountToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.no_CountToolStripMenuItem.Name = "no_CountToolStripMenuItem";
            this.no_CountToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.no_CountToolStripMenuItem.Text = "不锁定";
            // 
            // all_CountToolStripMenuItem
            // 
            this.all_CountToolStripMenuItem.Name = "all_CountToolStripMenuItem";
            this.all_CountToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.all_CountToolStripMenuItem.Text = "①-全仓(1/1)";
            // 
            // half_CountToolStripMenuItem
            // 
            this.half_CountToolStripMenuItem.Name = "half_CountToolStripMenuItem";
            this.half_CountToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.half_CountToolStripMenuItem.Text = "②-1/2 (1/2)";
            // 
            // oneThird_CountToolStripMenuItem
            // 
            this.oneThird_CountToolStripMenuItem.Name = "oneThird_CountToolStripMenuItem";
            this.oneThird_CountToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.oneThird_CountToolStripMenuItem.Text = "③-1/3 (1/3)";
            // 
            // oneFourth_CountToolStripMenuItem
            // 
            this.oneFourth_CountToolStripMenuItem.Name = "oneFourth_CountToolStripMenuItem";
            this.oneFourth_CountToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.oneFourth_CountToolStripMenuItem.Text = "④-1/4 (1/4)";
            // 
            // oneFifth_CountToolStripMenuItem
            // 
            this.oneFifth_CountToolStripMenuItem.Name = "oneFifth_CountToolStripMenuItem";
            this.oneFifth_CountToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.oneFifth_CountToolStripMenuItem.Text = "⑤-1/5 (1/5)";
            // 
            // oneSixth_CountToolStripMenuItem
            // 
            this.oneSixth_CountToolStripMenuItem.Name = "oneSixth_CountToolStripMenuItem";
            this.oneSixth_CountToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.oneSixth_CountToolStripMenuItem.Text = "⑥-1/6 (1/6)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.Red;
            this.label1.Location = new System.Drawing.Point(-1, 121);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 46;
            this.label1.Text = "可买数量：";
            // 
            // label_canCount
            // 
            this.label_canCount.AutoSize = true;
            this.label_canCount.Location = new System.Drawing.Point(71, 121);
            this.label_canCount.Name = "label_canCount";
            this.label_canCount.Size = new System.Drawing.Size(11, 12);
            this.label_canCount.TabIndex = 47;
            this.label_canCount.Text = "-";
            // 
            // threePriceControl1
            // 
            this.threePriceControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.threePriceControl1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.threePriceControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.threePriceControl1.Location = new System.Drawing.Point(192, 3);
            this.threePriceControl1.Name = "threePriceControl1";
            this.threePriceControl1.Size = new System.Drawing.Size(190, 262);
            this.threePriceControl1.TabIndex = 23;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(27, 220);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 48;
            this.label2.Text = "可用资金：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(27, 242);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 12);
            this.label3.TabIndex = 49;
            this.label3.Text = "市值：";
            // 
            // label_canUseMoney
            // 
            this.label_canUseMoney.AutoSize = true;
            this.label_canUseMoney.Location = new System.Drawing.Point(99, 220);
            this.label_canUseMoney.Name = "label_canUseMoney";
            this.label_canUseMoney.Size = new System.Drawing.Size(11, 12);
            this.label_canUseMoney.TabIndex = 50;
            this.label_canUseMoney.Text = "-";
            // 
            // label_marketValue
            // 
            this.label_marketValue.AutoSize = true;
            this.label_marketValue.Location = new System.Drawing.Point(99, 242);
            this.label_marketValue.Name = "label_marketValue";
            this.label_marketValue.Size = new System.Drawing.Size(11, 12);
            this.label_marketValue.TabIndex = 51;
            this.label_marketValue.Text = "-";
            // 
            // BuySellControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.label_marketValue);
            this.Controls.Add(this.label_canUseMoney);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label_canCount);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button_trade);
            this.Controls.Add(this.button_reset);
            this.Controls.Add(this.numericUpDown_count);
            this.Controls.Add(this.label_tradeCount);
            this.Controls.Add(this.numericUpDown_price);
            this.Controls.Add(this.label_tradePrice);
            this.Controls.Add(this.comboBox_name);
            this.Controls.Add(this.label_name);
            this.Controls.Add(this.comboBox_code);
            this.Controls.Add(this.label_code);
            this.Controls.Add(this.label_title);
            this.Controls.Add(this.threePriceControl1);
            this.DoubleBuffered = true;
            this.Name = "BuySellControl";
            this.Size = new System.Drawing.Size(385, 269);
            this.Load += new System.EventHandler(this.BuySellControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_count)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_price)).EndInit();
            this.contextMenuStrip_priceLock.ResumeLayout(false);
            this.contextMenuStrip_countLock.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button button_trade;
        private System.Windows.Forms.Button button_reset;
        private System.Windows.Forms.NumericUpDown numericUpDown_count;
        private System.Windows.Forms.Label label_tradeCount;
        private System.Windows.Forms.NumericUpDown numericUpDown_price;
        private System.Windows.Forms.Label label_tradePrice;
        private System.Windows.Forms.ComboBox comboBox_name;
        private System.Windows.Forms.Label label_name;
        private System.Windows.Forms.ComboBox comboBox_code;
        private System.Windows.Forms.Label label_code;
        private System.Windows.Forms.Label label_title;
        private BottomThreePriceControl threePriceControl1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_priceLock;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_countLock;
        private System.Windows.Forms.ToolStripMenuItem no_PriceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem first_PriceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem second_PriceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem third_PriceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fourth_PriceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fifth_PriceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stop_PriceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem no_CountToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem all_CountToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem half_CountToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oneThird_CountToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oneFourth_CountToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oneFifth_CountToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oneSixth_CountToolStripMenuItem;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label_canCount;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label_canUseMoney;
        private System.Windows.Forms.Label label_marketValue;
    }
}
