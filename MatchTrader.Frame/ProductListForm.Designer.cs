namespace MatchTrader.Frame
{
    partial class ProductListForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private MatchTrader.Frame.Ctrl.ProductCategoryBarControl productCategoryBarControl1;

        private System.Windows.Forms.DataGridView dataGridView1;
        private DS_HScoreBar dS_HScoreBar1;
        private DS_VScoreBar dS_VScoreBar1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 闪电买入ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 闪电卖出ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem 分时图ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem k线图ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem 颜色设置ToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip2;
        private System.Windows.Forms.ToolStripMenuItem 设置栏目ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 设置栏目ToolStripMenuItem1;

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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.productCategoryBarControl1 = new MatchTrader.Frame.Ctrl.ProductCategoryBarControl();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.dS_HScoreBar1 = new DS_HScoreBar();
            this.dS_VScoreBar1 = new DS_VScoreBar();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.闪电买入ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.闪电卖出ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.分时图ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.k线图ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.颜色设置ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.设置栏目ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.设置栏目ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // productCategoryBarControl1
            // 
            this.productCategoryBarControl1.BackColor = System.Drawing.Color.Transparent;
            this.productCategoryBarControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.productCategoryBarControl1.Location = new System.Drawing.Point(0, 591);
            this.productCategoryBarControl1.Name = "productCategoryBarControl1";
            this.productCategoryBarControl1.Size = new System.Drawing.Size(963, 30);
            this.productCategoryBarControl1.TabIndex = 0;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersWidth = 4;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.Transparent;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold);
            dataGridViewCellStyle1.Padding = new System.Windows.Forms.Padding(3);
            this.dataGridView1.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.RowTemplate.Height = 28;
            this.dataGridView1.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(963, 591);
            this.dataGridView1.TabIndex = 1;
            this.dataGridView1.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridView1_CellFormatting);
            this.dataGridView1.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_CellMouseClick);
            this.dataGridView1.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_CellMouseDoubleClick);
            this.dataGridView1.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_ColumnHeaderMouseClick);
            this.dataGridView1.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridView1_DataError);
            this.dataGridView1.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.dataGridView1_RowPrePaint);
            this.dataGridView1.Sorted += new System.EventHandler(this.dataGridView1_Sorted);
            this.dataGridView1.Resize += new System.EventHandler(this.dataGridView1_Resize);
            // 
            // dS_HScoreBar1
            // 
            this.dS_HScoreBar1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.dS_HScoreBar1.Location = new System.Drawing.Point(669, 600);
            this.dS_HScoreBar1.Margin = new System.Windows.Forms.Padding(0);
            this.dS_HScoreBar1.Maximum = 100;
            this.dS_HScoreBar1.Minimum = 0;
            this.dS_HScoreBar1.Name = "dS_HScoreBar1";
            this.dS_HScoreBar1.PerPx = 5;
            this.dS_HScoreBar1.Size = new System.Drawing.Size(292, 20);
            this.dS_HScoreBar1.Step = 1;
            this.dS_HScoreBar1.TabIndex = 2;
            this.dS_HScoreBar1.Value = 0;
            // 
            // dS_VScoreBar1
            // 
            this.dS_VScoreBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dS_VScoreBar1.Location = new System.Drawing.Point(943, 0);
            this.dS_VScoreBar1.Margin = new System.Windows.Forms.Padding(0);
            this.dS_VScoreBar1.Maximum = 100;
            this.dS_VScoreBar1.Minimum = 0;
            this.dS_VScoreBar1.Name = "dS_VScoreBar1";
            this.dS_VScoreBar1.PerPx = 5;
            this.dS_VScoreBar1.Size = new System.Drawing.Size(20, 588);
            this.dS_VScoreBar1.Step = 1;
            this.dS_VScoreBar1.TabIndex = 3;
            this.dS_VScoreBar1.Value = 0;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.闪电买入ToolStripMenuItem,
            this.闪电卖出ToolStripMenuItem,
            this.toolStripMenuItem1,
            this.分时图ToolStripMenuItem,
            this.k线图ToolStripMenuItem,
            this.toolStripMenuItem2,
            this.颜色设置ToolStripMenuItem,
            this.设置栏目ToolStripMenuItem1});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(125, 148);
            // 
            // 闪电买入ToolStripMenuItem
            // 
            this.闪电买入ToolStripMenuItem.Name = "闪电买入ToolStripMenuItem";
            this.闪电买入ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.闪电买入ToolStripMenuItem.Text = "闪电买入";
            this.闪电买入ToolStripMenuItem.Click += new System.EventHandler(this.闪电买入ToolStripMenuItem_Click);
            // 
            // 闪电卖出ToolStripMenuItem
            // 
            this.闪电卖出ToolStripMenuItem.Name = "闪电卖出ToolStripMenuItem";
            this.闪电卖出ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.闪电卖出ToolStripMenuItem.Text = "闪电卖出";
            this.闪电卖出ToolStripMenuItem.Click += new System.EventHandler(this.闪电卖出ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(121, 6);
            // 
            // 分时图ToolStripMenuItem
            // 
            this.分时图ToolStripMenuItem.Name = "分时图ToolStripMenuItem";
            this.分时图ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.分时图ToolStripMenuItem.Text = "分时图";
            this.分时图ToolStripMenuItem.Click += new System.EventHandler(this.分时图ToolStripMenuItem_Click);
            // 
            // k线图ToolStripMenuItem
            // 
            this.k线图ToolStripMenuItem.Name = "k线图ToolStripMenuItem";
            this.k线图ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.k线图ToolStripMenuItem.Text = "K线图";
            this.k线图ToolStripMenuItem.Click += new System.EventHandler(this.k线图ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(121, 6);
            // 
            // 颜色设置ToolStripMenuItem
            // 
            this.颜色设置ToolStripMenuItem.Name = "颜色设置ToolStripMenuItem";
            this.颜色设置ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.颜色设置ToolStripMenuItem.Text = "颜色设置";
            this.颜色设置ToolStripMenuItem.Click += new System.EventHandler(this.颜色设置ToolStripMenuItem_Click);
            // 
            // 设置栏目ToolStripMenuItem1
            // 
            this.设置栏目ToolStripMenuItem1.Name = "设置栏目ToolStripMenuItem1";
            this.设置栏目ToolStripMenuItem1.Size = new System.Drawing.Size(124, 22);
            this.设置栏目ToolStripMenuItem1.Text = "设置栏目";
            this.设置栏目ToolStripMenuItem1.Click += new System.EventHandler(this.设置栏目ToolStripMenuItem1_Click);
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.设置栏目ToolStripMenuItem});
            this.contextMenuStrip2.Name = "contextMenuStrip2";
            this.contextMenuStrip2.Size = new System.Drawing.Size(125, 26);
            // 
            // 设置栏目ToolStripMenuItem
            // 
            this.设置栏目ToolStripMenuItem.Name = "设置栏目ToolStripMenuItem";
            this.设置栏目ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.设置栏目ToolStripMenuItem.Text = "设置栏目";
            this.设置栏目ToolStripMenuItem.Click += new System.EventHandler(this.设置栏目ToolStripMenuItem_Click);
            // 
            // ProductListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(963, 621);
            this.Controls.Add(this.dS_VScoreBar1);
            this.Controls.Add(this.dS_HScoreBar1);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.productCategoryBarControl1);
            this.Name = "ProductListForm";
            this.Text = "ProductListForm";
            this.Load += new System.EventHandler(this.ProductListForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.contextMenuStrip2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
